/*
 * Stun state. On entry it freezes the body by making it kinematic, stops pad vibration, sets the
 * animator flag, loads the stun timer and starts the stun particles. Each frame it counts down
 * both the timer and the grab cooldown. At zero it hands control back to MoveState, and on exit it
 * undoes each change.
 */
using City;
using UnityEngine;
using XInputDotNetPure;

public class StunnedState : PlayerState
{
    float m_timerStart;
    public override PlayerState UpdateProcessInput(PlayerInput.PlayerInputInfo input)
    {
        if (m_references.GrabCooldown > 0)
        {
            m_references.GrabCooldown -= Time.deltaTime;
        }
        // Example: StunDuration 2 means about 2 seconds of frames before MoveState returns.
        m_timerStart -= Time.deltaTime;
        if (m_timerStart <= 0)
        {
            return new MoveState(m_references);
        }
        return this;
    }

    public override PlayerState FixedUpdateProcessInput(PlayerInput.PlayerInputInfo input)
    {
        // No movement while stunned; the kinematic body also ignores physics forces.
        return this;
    }

    public override void OnStateEnter(PlayerInput.PlayerInputInfo input)
    {
        m_references.Rigidbody2D.isKinematic = true;
        // PlayerId is cast to an XInput pad index, so it has to be a valid pad number.
        GamePad.SetVibration((PlayerIndex) m_references.PlayerId,0,0);
        m_references.PlayerAnimator.SetBool("Stunned", true);
        m_timerStart = m_references.StunDuration;
        
        var ps = m_references.StunEffect.GetComponent<ParticleSystem>();
        if (!ps.isPlaying)
            ps.Play();
    }

    public override void OnStateExit(PlayerInput.PlayerInputInfo input)
    {
        m_references.Rigidbody2D.isKinematic = false;
        m_references.StunEffect.GetComponent<ParticleSystem>().Stop();
        m_references.PlayerAnimator.SetBool("Stunned", false);
    }

    public StunnedState(StateReferencesHolder references) : base(references)
    {
    }
}
