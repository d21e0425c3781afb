/*
 * Asset of boss tuning values read by the boss behaviour. Each MinMaxFloat is rolled again
 * whenever its timer refills, and the three idle weights are relative shares, not probabilities.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/BossConfig")]
public class BossConfig : ScriptableObject 
{
	[Header("General Settings")]
	public float bossHealth = 100;
	public float rotationSpeed = 10;
	[Space(10)]
	[Header("Rotate Towards Players")]
	[MinMaxRange(0, 10)]
	public MinMaxFloat checkRetargetTime;
	public float retargetRotationSpeed = 20;
	public float movementSpeed = 1;
	/// <summary>
	/// Seconds between arm shots; a fixed value, unlike the ranged timers.
	/// </summary>
	public float shootCooldown = 2;
	[MinMaxRange(0, 10)]
	public MinMaxFloat bombCooldown;
	public float idleMove = 1;
	public float idleMoveAndRotate = 1;
	public float idleStationary = 4;
	[Space(10)]
	[Header("Standard Behaviour")]
	[MinMaxRange(0, 10)]
	public MinMaxFloat idleChangeTime;
	[MinMaxRange(0, 10)]
	public MinMaxFloat rotationChange;
	[MinMaxRange(0, 10)]
	public MinMaxFloat notRotate;
}
