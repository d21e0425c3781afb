/*
 * Passes the damage of any non-stone projectile entering this trigger to the linked boss, then
 * destroys the projectile; with no boss linked, the hit is ignored.
 */
using Projectiles;
using UnityEngine;

public class WeakSpot : MonoBehaviour
{
    public BossBehaviour bb;

    private void OnTriggerEnter2D(Collider2D other)
    {
        var projectileBehaviour = other.gameObject.GetComponent<IProjectileBehavior>();
        if (projectileBehaviour == null) return;

        if (projectileBehaviour.GetType() == typeof(StoneBehavior)) return;
        
        if (bb != null)
        {
            bb.OnBossHit(projectileBehaviour.getDamage());
            Destroy(other.gameObject);
        }
    }
}
