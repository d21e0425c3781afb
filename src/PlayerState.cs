/*
 * Base of the player state machine. A state handles each frame and physics step and returns the
 * state to run next: itself to stay, or a new state. Every state is built with the same references
 * holder, so values in it, such as the grab cooldown, carry over across transitions.
 */
using UnityEngine;

public abstract class PlayerState 
{
    /// <summary>
    /// One shared, mutable object per player that is passed from state to state, so a change made
    /// in one state is seen by the next.
    /// </summary>
    public class StateReferencesHolder
    {
        public PlayerConfig PlayerConfig;
        public Transform Transform;
        public Rigidbody2D Rigidbody2D;
        public GameObject ProjectileInRange;
        public int PlayerId;
        public float StunDuration;
        public Animator PlayerAnimator;
        public float GrabCooldown;
        public Transform ProjectileParent;
        public GameObject StunEffect;
        public GameObject ImpactEffect;
    }

    protected StateReferencesHolder m_references;

    /// <summary>
    /// Returning a new instance signals a transition; returning this keeps the current state.
    /// </summary>
    public abstract PlayerState UpdateProcessInput(PlayerInput.PlayerInputInfo input);
    public abstract PlayerState FixedUpdateProcessInput(PlayerInput.PlayerInputInfo input);
    public abstract void OnStateEnter(PlayerInput.PlayerInputInfo input);
    public abstract void OnStateExit(PlayerInput.PlayerInputInfo input);

    public StateReferencesHolder GetReferencesHolder()
    {
        return m_references;
    }

    protected PlayerState(StateReferencesHolder references)
    {
        m_references = references;
    }
}
