/*
 * Tracks the nearest catchable projectile inside a player's trigger range and turns the player's
 * body toward it. The trigger enter and stay callbacks switch to any nearer projectile that is not
 * grabbed and was not last thrown by this player. They also write that projectile into the current
 * state's shared references as ProjectileInRange. Exit clears both when the tracked projectile
 * leaves.
 */
using Projectiles;
using UnityEngine;

namespace Player
{
    public class PlayerCatchRange : MonoBehaviour
    {
        [SerializeField] private PlayerController m_playerController;
        [SerializeField] private PlayerInput m_playerInput;
        private GameObject m_nearestObject;
        [SerializeField] private Rigidbody2D m_rigidbody2D;

        private void FixedUpdate()
        {
            if (m_nearestObject == null || m_playerController.CurrentState.GetType() == typeof(CatchState)) return;
            var vectorToObject = m_nearestObject.transform.position - transform.position;
            // Signed angle in degrees about the z axis from world right to the target, which
            // MoveRotation takes directly; a target straight above gives 90.
            var angleToObject = Vector3.SignedAngle(Vector2.right, vectorToObject, Vector3.forward);
            m_rigidbody2D.MoveRotation(angleToObject);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Projectile"))
            {
                if (m_nearestObject == null || (other.transform.position - transform.position).magnitude < (m_nearestObject.transform.position - transform.position).magnitude)
                {
                    var projectile = other.GetComponentInChildren<IProjectileBehavior>();
                    if (!projectile.isGrabbed() && projectile.getLastPlayer() != m_playerInput.GetPlayerId())
                    {
                        m_nearestObject = other.gameObject;
                        m_playerController.CurrentState.GetReferencesHolder().ProjectileInRange = other.gameObject;
                    }
                }
            }
        }
        
        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.CompareTag("Projectile"))
            {
                // Stay repeats the enter test every physics step. A projectile that becomes
                // eligible, by being released or moving nearer than the tracked one, is therefore
                // picked up without re-entering.
                if (m_nearestObject == null || (other.transform.position - transform.position).magnitude < (m_nearestObject.transform.position - transform.position).magnitude)
                {
                    var projectile = other.GetComponentInChildren<IProjectileBehavior>();
                    if (!projectile.isGrabbed() && projectile.getLastPlayer() != m_playerInput.GetPlayerId())
                    {
                        m_nearestObject = other.gameObject;
                        m_playerController.CurrentState.GetReferencesHolder().ProjectileInRange = other.gameObject;
                    }
                }
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Projectile") && other.gameObject == m_nearestObject)
            {
                m_nearestObject = null;
                m_playerController.CurrentState.GetReferencesHolder().ProjectileInRange = null;
            }
        }
    }
}
