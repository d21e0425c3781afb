/*
 * Contract shared by throwable projectiles: callbacks for grabs and hits, movement switching, and
 * queries for stun time, damage, the last grabbing player and hold time.
 */
using UnityEngine;

public interface IProjectileBehavior
{
    void OnGrab(int playerId);

    void OnPlayerHit(GameObject target);

    void EnableMovement(Vector2 direction);

    void DisableMovement();

    float getStunDuration();

    int getDamage();

    int getLastPlayer();

    float getHoldTime();
    
    bool isStone();

    bool isGrabbed();

    Rigidbody2D GetRigidbody2D();

    void setDirection(Vector2 direction);
}
