/*
 * Relays animation events to the boss: each public method invokes the matching delegate, which
 * BossBehaviour assigns in its Start.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class BossAnimationDummy : MonoBehaviour
{
    public Action<string> shooting;
    public Action throwing;
    public Action throwEnd;

    public void Shooting(string side)
    {
        shooting(side);
    }

    public void ShootBomb()
    {
        throwing();
    }

    public void ThrowEnd()
    {
        throwEnd();
    }
}
