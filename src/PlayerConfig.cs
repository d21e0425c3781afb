/*
 * Designer-editable asset, created from the asset menu, holding movement speed, grab cooldown,
 * stop time and per-motor vibration curves with multipliers.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/PlayerConfig")]

public class PlayerConfig : ScriptableObject
{
    public float playermovementspeed;
    public float RotationSpeed;
    public float GrabCooldownSeconds;

    public AnimationCurve LeftMotor;
    public AnimationCurve RightMotor;

    public float LeftMotorMultiplier;
    public float RightMotorMultiplier;
    public float SecondsTillStandingStill;

}
