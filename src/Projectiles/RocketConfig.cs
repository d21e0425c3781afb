/*
 * Rocket base values, the amount each catch adds to speed, stun time, damage and scale, and the
 * allowed hold time.
 */
using UnityEngine;

namespace Projectiles
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Projectile/RocketConfig")]
    public class RocketConfig : ScriptableObject
    {
        public float rocketSpeed;
        public float speedIncreaseStep;

        public float stunDuration;
        public float stunDurationStep;

        public int damageDealt;
        public int damageStep;

        public float rocketSizeStep;
        
        public float holdTime;
    }
}
