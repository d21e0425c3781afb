/*
 * Rocket projectile that flies straight along its local right axis and can be caught and rethrown.
 * Each catch (OnGrab) stops it and assigns it to the catching player. A catch also raises its stun
 * time, speed, damage and size by the config steps, and recolours and thickens its particle trail.
 * EnableMovement relaunches it in a given direction. It destroys itself when off screen or when it
 * hits a player, choosing a hit sound by its damage.
 */
using UnityEngine;

namespace Projectiles
{
    public class RocketBehavior : MonoBehaviour, IProjectileBehavior
    {
        public RocketConfig rocketConfig;
        private Rigidbody2D _rb;
        private Renderer _rd;
        [SerializeField] private Collider2D _col;
        private float _rocketSpeed;
        private float _stunDuration;
        private int _dmg;
        /// <summary>
        /// -1 means no player has grabbed it yet, so no player is exempt from its hits.
        /// </summary>
        private int _lastGrabbed = -1;
        private bool _grabbed;
        [SerializeField] private ParticleSystem m_particleSystem;

        private ParticleSystem.TrailModule m_trailModule;
        private ParticleSystem.EmissionModule m_emissionModule;

        void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
        }

        private void Start()
        {
            // Module structs are cached here; setting their properties changes the live particle
            // system.
            m_trailModule = m_particleSystem.trails;
            m_emissionModule = m_particleSystem.emission;
            _rocketSpeed = rocketConfig.rocketSpeed;
            _stunDuration = rocketConfig.stunDuration;
            _dmg = rocketConfig.damageDealt;
            _rd = GetComponentInChildren<Renderer>();
        }

        void FixedUpdate()
        {
            if (!_rd.isVisible)
            {
                Destroy(gameObject);
            }

            // While grabbed, the velocity stays at the zero set by DisableMovement.
            if (!_grabbed)
            {
                _rb.velocity = transform.right * _rocketSpeed;
            }
        }
        
        private void OnBecameInvisible() {
            // Destroy missiles that fly out of bounds
            Destroy(gameObject);
        }

        public void OnGrab(int playerId)
        {
            // Increase speed of/ damage of rocket
            // Switch which player the rocket should not collid with
            _lastGrabbed = playerId;
            _stunDuration += rocketConfig.stunDurationStep;
            _rocketSpeed += rocketConfig.speedIncreaseStep;
            _dmg += rocketConfig.damageStep;
            transform.localScale += new Vector3(rocketConfig.rocketSizeStep, rocketConfig.rocketSizeStep, rocketConfig.rocketSizeStep);
            // Indexes the static colour table by player id, so that table must hold an entry for
            // the catching player.
            var color = Lobby.PlayerInitializer.m_playerColors[playerId];
            m_trailModule.colorOverLifetime = new Color(color.r, color.g, color.b, 1f);
            // Emission rises linearly from 8 at damage 0 to 50 at damage 10 and stays at 50 above
            // that, because Mathf.Lerp clamps; damage 5 gives 29.
            m_emissionModule.rateOverTime = Mathf.Lerp(8f, 50f, _dmg / 10f);
            m_particleSystem.Play();
            DisableMovement();
        }

        public void OnPlayerHit(GameObject target)
        {
            SFX.PlayGlobal(ChooseFittingSFX(SFXCategory.PC_Get_Hit_B_Weak, SFXCategory.PC_Get_Hit_B_Medium, SFXCategory.PC_Get_Hit_B_Strong));
            Destroy(gameObject);
        }

        public void EnableMovement(Vector2 direction)
        {
            transform.rotation = Quaternion.identity;
            // Resets the rotation, then turns so that local right points along direction; (0,1)
            // gives 90 degrees.
            transform.Rotate(Vector3.forward, Vector2.SignedAngle(Vector2.right, direction));
            _rb.velocity = transform.right * _rocketSpeed;
            _col.enabled = true;
            _grabbed = false;
        }

        public void DisableMovement()
        {
            // ROCKET STOPS HERE
            _rb.velocity = Vector3.zero;
            // With its collider disabled, a held rocket raises no collisions or triggers.
            _col.enabled = false;
            _grabbed = true;
        }

        public float getStunDuration()
        {
            return _stunDuration;
        }

        public int getDamage()
        {
            return _dmg;
        }

        public int getLastPlayer()
        {
            return _lastGrabbed;
        }

        public float getHoldTime()
        {
            return rocketConfig.holdTime;
        }

        public bool isStone()
        {
            return false;
        }

        public bool isGrabbed()
        {
            return _grabbed;
        }

        public Rigidbody2D GetRigidbody2D()
        {
            return _rb;
        }

        public void setDirection(Vector2 direction)
        {
            transform.rotation = Quaternion.identity;
            transform.Rotate(Vector3.forward, Vector2.SignedAngle(Vector2.right, direction));
            _rb.velocity = transform.right * _rocketSpeed;
        }

        public SFXCategory ChooseFittingSFX(SFXCategory weak, SFXCategory medium, SFXCategory strong)
        {
            SFXCategory res = weak;
            // Example with damageDealt 2 and damageStep 1: damage 2 is weak, 3 or 4 is medium, and
            // 5 or more is strong, since the strong cut is damageDealt times (1 + damageStep).
            if (_dmg > rocketConfig.damageDealt)
            {
                res = medium;
                if (_dmg > rocketConfig.damageDealt * (1 + rocketConfig.damageStep))
                {
                    res = strong;
                }
            }
            return res;
        }
    }
}
