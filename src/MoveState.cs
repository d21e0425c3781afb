/*
 * Walking state of the player state machine. Each frame it counts down the shared grab cooldown. A
 * held action input switches to CatchState when the cooldown has run out and a stone is in range
 * whose last grabber is another player; any other press restarts the cooldown. Each physics step
 * it drives the rigidbody from the stick and, once input stops, eases the velocity down to zero.
 */
using UnityEngine;

public class MoveState : PlayerState
{
    /// <summary>
    /// Time since the stick last left the deadzone; drives the slowdown Lerp below.
    /// </summary>
    float m_timePassed;
    Vector2 m_velocity;
    public override PlayerState UpdateProcessInput(PlayerInput.PlayerInputInfo input)
    {
        if (m_references.GrabCooldown > 0)
        {
            m_references.GrabCooldown -= Time.deltaTime;
        }

        if (input.ActionTrigger > 0f)
        {
            if (m_references.GrabCooldown <= 0 && m_references.ProjectileInRange)
            {
                if (m_references.ProjectileInRange.GetComponentInChildren<IProjectileBehavior>().getLastPlayer() == m_references.PlayerId)
                {
                    return this;
                }

                return new CatchState(m_references);
            }
            // Runs on every held press that does not catch, even during a cooldown, so holding the
            // input keeps the cooldown full.
            m_references.GrabCooldown = m_references.PlayerConfig.GrabCooldownSeconds;
        }

        return this;
    }

    public override PlayerState FixedUpdateProcessInput(PlayerInput.PlayerInputInfo input)
    {
        var direction = new Vector2(input.HorizontalInput, input.VerticalInput);
        // Deadzone: a stick tilted less than half way counts as no input.
        if(direction.magnitude < 0.5f)
        {
            direction = Vector2.zero;
        }
        if (direction != Vector2.zero)
        {
            var velocity = Vector2.ClampMagnitude(direction, 1f) * m_references.PlayerConfig.playermovementspeed;

            m_references.Rigidbody2D.velocity = velocity;
            m_references.Rigidbody2D.MoveRotation(Vector2.SignedAngle(Vector2.right,direction));

            m_timePassed = 0;
            m_velocity = velocity;
        }
        else
        {
            m_timePassed += Time.fixedDeltaTime;
            // Linear slowdown: with SecondsTillStandingStill 0.5, velocity is half of m_velocity
            // 0.25 s after release, and Lerp clamps t at 1 so it then stays zero.
            m_references.Rigidbody2D.velocity = Vector2.Lerp(m_velocity,Vector2.zero,m_timePassed/ m_references.PlayerConfig.SecondsTillStandingStill);
        }

        return this;
    }

    public override void OnStateEnter(PlayerInput.PlayerInputInfo input)
    {
        m_timePassed = 0;
    }


    public override void OnStateExit(PlayerInput.PlayerInputInfo input)
    {
        m_references.Rigidbody2D.velocity = Vector2.zero;
    }

    public MoveState(StateReferencesHolder references) : base(references)
    {
    }
}
