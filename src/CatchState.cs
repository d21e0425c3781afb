/*
 * Player state while holding a caught projectile. Entering it makes the body kinematic, turns
 * toward the projectile and parents it under the projectile anchor. Each frame, the time held
 * drives rumble curves and sets the aim from stick input, and FixedUpdate turns toward that aim.
 * Releasing the action input returns MoveState, and exit frees the projectile along the player's
 * right vector. Holding past the projectile's hold time destroys it, applies its player hit and
 * returns StunnedState.
 */
using UnityEngine;

public class CatchState : PlayerState
{
    private Vector3 m_target;
    private float m_holdTime;
    private float m_maxHoldTime;
    private float m_stunDuration;
    
    
    private GameObject m_catchedProjectile;

    public CatchState(PlayerState.StateReferencesHolder references) : base(references)
    {
    }
    
    public override PlayerState UpdateProcessInput(PlayerInput.PlayerInputInfo input)
    {
        // Releasing the trigger, at a value of zero or below, stops rumble and plays the throw
        // animation. A stone gets the bomb sound; anything else asks its rocket component to
        // choose a weak, medium or strong sound.
        if (input.ActionTrigger <= 0)
		{
            XInputDotNetPure.GamePad.SetVibration((XInputDotNetPure.PlayerIndex) m_references.PlayerId, 0f, 0f);
			m_references.PlayerAnimator.SetTrigger("Throw");

            if (m_catchedProjectile)
			{
                IProjectileBehavior projectileBehavior = m_catchedProjectile.GetComponentInChildren<IProjectileBehavior>();
                if (projectileBehavior != null)
				{
                    if(projectileBehavior.isStone())
						SFX.PlayGlobal(SFXCategory.PC_Throw_Bomb);
					else
						SFX.PlayGlobal(m_catchedProjectile.GetComponentInChildren<Projectiles.RocketBehavior>().ChooseFittingSFX(SFXCategory.PC_Throw_Bullet_Weak, SFXCategory.PC_Throw_Bullet_Medium, SFXCategory.PC_Throw_Bullet_Strong));
                }
			}
			
            return new MoveState(m_references);
        }

        m_holdTime += Time.deltaTime;
        // Progress runs from 0 to 1 over the hold time; 0.5 seconds into a 2 second hold gives
        // 0.5, sampling both motor curves halfway.
        float progress = m_holdTime / m_maxHoldTime;

        float leftMotor = m_references.PlayerConfig.LeftMotor.Evaluate(progress);
        float rightMotor = m_references.PlayerConfig.RightMotor.Evaluate(progress);
        XInputDotNetPure.GamePad.SetVibration((XInputDotNetPure.PlayerIndex)m_references.PlayerId, leftMotor * m_references.PlayerConfig.LeftMotorMultiplier, rightMotor * m_references.PlayerConfig.RightMotorMultiplier);

		// Held too long: stop rumble, destroy the in-range object, apply the caught projectile's
		// hit, and stun the player for that projectile's stun duration.
		if (m_holdTime >= m_maxHoldTime)
		{
            XInputDotNetPure.GamePad.SetVibration((XInputDotNetPure.PlayerIndex)m_references.PlayerId, 0f, 0f);
            Object.Destroy(m_references.ProjectileInRange);
			m_catchedProjectile?.GetComponentInChildren<IProjectileBehavior>().OnPlayerHit(m_references.Transform.gameObject);
            m_references.StunDuration = m_stunDuration;
            return new StunnedState(m_references);
        }

        // Stick deflection under 0.3 leaves the target at zero, which FixedUpdate treats as no aim
        // request.
        m_target = Vector3.zero;
        if (new Vector2(input.HorizontalInput, input.VerticalInput).magnitude > 0.3f)
            m_target = Vector3.ClampMagnitude(new Vector3(input.HorizontalInput, input.VerticalInput, 0.0f), 1.0f);

        return this;
    }

    public override PlayerState FixedUpdateProcessInput(PlayerInput.PlayerInputInfo input)
    {
        if (m_target == Vector3.zero)
            return this;
        
        // Turns a fixed RotationSpeed degrees per physics step toward the aim, stopping once
        // within 1 degree.
        float angle = Vector3.SignedAngle(m_references.Transform.right, m_target, Vector3.forward);

        if (Mathf.Abs(angle) < 1.0f)
            return this;

        m_references.Transform.Rotate(Vector3.forward, m_references.PlayerConfig.RotationSpeed * Mathf.Sign(angle));

        // For a stone, moves its landing marker to the point computed for the current facing.
        IProjectileBehavior projectileBehavior =m_catchedProjectile.GetComponentInChildren<IProjectileBehavior>();
		if (projectileBehavior.isStone())
		{
            StoneBehavior sb = (StoneBehavior) projectileBehavior;
            sb.target.transform.position = sb.CalcLandingPos(m_references.Transform, m_references.Transform.rotation.eulerAngles, 1);
        }
        
        return this;
    }

    public override void OnStateEnter(PlayerInput.PlayerInputInfo input)
    {
        // A kinematic body is not moved by forces while the player holds the projectile.
        m_references.Rigidbody2D.isKinematic = true;
        m_catchedProjectile = m_references.ProjectileInRange;
        IProjectileBehavior projectileBehavior = m_catchedProjectile.GetComponentInChildren<IProjectileBehavior>();
        
        m_references.PlayerAnimator.SetTrigger("Catch");
        m_references.ImpactEffect.GetComponent<ParticleSystem>().Play();

        // Face the projectile at the moment of the catch; MoveRotation is applied on the next
        // physics step.
        Vector3 toProjectile = m_catchedProjectile.transform.position - m_references.Transform.position;
        float angle = Vector3.SignedAngle(Vector2.right, toProjectile, Vector3.forward);
        m_references.Rigidbody2D.MoveRotation(angle);

        m_holdTime = 0.0f;
        
        // The hold limit and stun length come from the projectile and are read before OnGrab tells
        // it which player caught it.
        m_maxHoldTime = projectileBehavior.getHoldTime();
        m_stunDuration = projectileBehavior.getStunDuration();
        projectileBehavior.OnGrab(m_references.PlayerId);
        
        // Zero the local pose so the projectile sits exactly on the anchor and follows the player.
        m_catchedProjectile.transform.parent = m_references.ProjectileParent;
        m_catchedProjectile.transform.localPosition = Vector3.zero;
        m_catchedProjectile.transform.localRotation = Quaternion.identity;

        // The first aim points at the projectile, until the next UpdateProcessInput replaces it.
        m_target = toProjectile;
    }

    public override void OnStateExit(PlayerInput.PlayerInputInfo input)
    {
        m_references.Rigidbody2D.isKinematic = false;
        
        // Clear the parent and start the projectile along the player's facing.
        if (m_catchedProjectile != null)
        {
            IProjectileBehavior projectileBehavior =m_catchedProjectile.GetComponentInChildren<IProjectileBehavior>();
            m_catchedProjectile.transform.parent = null;
            projectileBehavior.EnableMovement(m_references.Transform.right);
        }
		
        // The grab cooldown is set on each exit from this state.
        m_references.GrabCooldown = m_references.PlayerConfig.GrabCooldownSeconds;
    }
}
