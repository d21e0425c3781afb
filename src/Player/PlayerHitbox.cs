/*
 * Applies projectile hits to a player, handling solid collisions and trigger overlaps the same
 * way. A projectile last thrown by this player is ignored. Any other projectile gets OnPlayerHit.
 * If it is not a stone, the player is forced into StunnedState for the projectile's stun time and
 * the projectile object is destroyed.
 */
using Projectiles;
using UnityEngine;

namespace Player
{
    public class PlayerHitbox : MonoBehaviour
    {
        [SerializeField] private PlayerController m_playerController;
        [SerializeField] private PlayerInput m_playerInput;

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag("Projectile"))
            {
                var projectileBehavior = other.gameObject.GetComponentInChildren<IProjectileBehavior>();
                // A rocket that was never grabbed reports -1, so it hits every player.
                if (projectileBehavior.getLastPlayer() != m_playerInput.GetPlayerId())
                {
                    projectileBehavior.OnPlayerHit(gameObject);
                    if (!projectileBehavior.isStone())
                    {
                        // The stun time goes into the shared references holder that the new
                        // StunnedState is built with.
                        m_playerController.CurrentState.GetReferencesHolder().StunDuration = projectileBehavior.getStunDuration();
                        m_playerController.ForceSwapState(new StunnedState(m_playerController.CurrentState.GetReferencesHolder()));
                        Destroy(other.gameObject);
                    }
                }
            }
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Projectile"))
            {
                var projectileBehavior = other.gameObject.GetComponentInChildren<IProjectileBehavior>();
                if (projectileBehavior.getLastPlayer() != m_playerInput.GetPlayerId())
                {
                    projectileBehavior.OnPlayerHit(gameObject);
                    if (!projectileBehavior.isStone())
                    {
                        m_playerController.CurrentState.GetReferencesHolder().StunDuration = projectileBehavior.getStunDuration();
                        m_playerController.ForceSwapState(new StunnedState(m_playerController.CurrentState.GetReferencesHolder()));
                        Destroy(other.gameObject);
                    }
                }
            }
        }
    }
}
