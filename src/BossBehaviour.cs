/*
 * Drives the boss as a phase state machine. Update counts down timers that choose bomb throws,
 * retargeting and idle variants, while FixedUpdate moves, rotates, fires the arms and advances the
 * death sequence. Animation events relayed through the dummy component call back into Shooting,
 * ShootBomb and ThrowEnd, so a bomb throw returns to Idle only when the animation reports its end.
 * Damage arrives from the weak spot through OnBossHit, which tints the renderer toward red by
 * health lost and starts the death sequence at zero. Idle behaviour is split into a rotate flag
 * and a move flag, which ChangeIdle keeps in step with the chosen idle state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Player;
using Projectiles;
using Score;
using UnityEngine;

public class BossBehaviour : MonoBehaviour
{
    /// <summary>
    /// BombStart and DeadStart each last a single physics step before moving on to Bomb and Dead.
    /// </summary>
    private enum BossPhase
    {
        Idle,
        BombStart,
        Bomb,
        Target,
        DeadStart,
        Dead,
        DeadEnd
    }


    /// <summary>
    /// Each idle sub-state maps to one pair of the idleRotating and idleMoving flags in ChangeIdle.
    /// </summary>
    private enum IdleStates
    {
        Rotating,
        NotRotating,
        MoveToPoint,
        MoveAndRotate
    }

    /// <summary>
    /// Sign applied to the idle rotation speed; IdleRotate may flip it between +1 and -1 after each
    /// rotating stretch.
    /// </summary>
    private float rotationDirection = 1;
    

    public BossConfig bossConfig;
    public delegate void BossDamageAction();
    public static event BossDamageAction OnBossDamage;
    private IdleStates _idleStates = IdleStates.MoveAndRotate;
    public Rigidbody2D rb;
    public Animator animator;
    public BossAnimationDummy bad;
    public List<Arm> arms;
    public GameObject bulletPrefab;
    public GameObject bombPrefab;
    public WeakSpot weakSpot;
    public Transform bombSpawn;
    public SpriteRenderer moveArea;
    [SerializeField] private BossPhase bossPhase = BossPhase.Idle;
    /// <summary>
    /// Angle in degrees within which RotateToTarget treats the boss as already facing its target.
    /// </summary>
    private float targetDeadzoneAngle = 1f;
    /// <summary>
    /// Filled once in Start from every PlayerController present at that moment; players spawned
    /// later are not added.
    /// </summary>
    private List<GameObject> players = new List<GameObject>();
    private float nextBomb;
    private float rotatingTime;
    private float notRotatingTime;
    
    private Vector2 movementPoint;
    private bool idleRotating;
    private bool idleMoving;
    private float idleChangeTime;
    private float checkPlayersInViewTimer;

    public float health;
    public Renderer renderer;
    private GameObject target;
    public GameObject dieParticle;
    private float deadtime = 5;

    public void Start()
    {   

        // Seed each countdown from its config range, so the first bomb, rotation change, idle
        // change and retarget check all come at random times.
        nextBomb = bossConfig.bombCooldown.RandomValue;
        rotatingTime = bossConfig.rotationChange.RandomValue;
        notRotatingTime = bossConfig.notRotate.RandomValue;
        idleChangeTime = bossConfig.idleChangeTime.RandomValue;
        checkPlayersInViewTimer = bossConfig.checkRetargetTime.RandomValue;
        health = bossConfig.bossHealth;
        
        
        // The dummy invokes these delegates from animator events, which keeps bullet and bomb
        // spawns in sync with the animations.
        bad.shooting = Shooting;
        bad.throwing = ShootBomb;
        bad.throwEnd = ThrowEnd;

        foreach (Arm arm in arms)
        {
            // Stagger the first arm shots; Random.Range with int arguments excludes the upper
            // bound, so the delay is 2, 3 or 4 seconds.
            arm.nextshot=UnityEngine.Random.Range(2, 5);
        }

        rb = GetComponent<Rigidbody2D>();
        // Store each player's GameObject for the view check and the random target pick.
        players.AddRange(FindObjectsOfType<PlayerController>().Select((controller) => controller.gameObject));
        // Give the weak spot a back reference so its hits reach OnBossHit.
        weakSpot.bb = this;

    }

    public void Update()
    {
        // Keys V, B, N and M set the animation triggers directly, whatever the current phase.
        if (Input.GetKeyDown(KeyCode.V))
        {
            animator.SetTrigger("ShootLeft");
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            animator.SetTrigger("ShootRight");
        }
        
        if (Input.GetKeyDown(KeyCode.N))
        {
            animator.SetTrigger("GetHit");
        }
        
        if (Input.GetKeyDown(KeyCode.M))
        {
            animator.SetTrigger("BombThrow");
        }
        
        // Only Idle and Target tick the bomb timer, so it is paused in every other phase.
        switch (bossPhase)
        {
            case BossPhase.Idle:
                CheckBomb();
                checkPlayersInViewTimer -= Time.deltaTime;
                if (checkPlayersInViewTimer <= 0f)
                {
                    // When the retarget timer expires and the check passes, aim at a random
                    // player; the timer is refilled whether or not the phase changed.
                    if (CheckPlayerInView())
                    {
                        bossPhase = BossPhase.Target;
                        target = FindTarget();
                    }
                    
                    checkPlayersInViewTimer = bossConfig.checkRetargetTime.RandomValue;
                }

                idleChangeTime -= Time.deltaTime;
                if (idleChangeTime <= 0)
                {
                    // Weighted pick: with the default weights 4, 1 and 1, a roll in 0..6 below 4
                    // gives Rotating, below 5 gives MoveAndRotate, and anything else gives
                    // MoveToPoint.
                    float total = bossConfig.idleStationary + bossConfig.idleMoveAndRotate + bossConfig.idleMove;
                    float value = UnityEngine.Random.Range(0f, total);
                    if (value < bossConfig.idleStationary)
                    {
                        ChangeIdle(IdleStates.Rotating);
                    } else if (value < bossConfig.idleStationary + bossConfig.idleMoveAndRotate)
                    {
                        ChangeIdle(IdleStates.MoveAndRotate);
                    } else
                    {
                        ChangeIdle(IdleStates.MoveToPoint);
                    }
                    
                    idleChangeTime = bossConfig.idleChangeTime.RandomValue;
                }
                break;
            case BossPhase.Target:
                CheckBomb();
                break;
            default:
                break;
        }
    }

    public void FixedUpdate()
    {
        // Physics-rate phase work; an unlisted phase value throws.
        switch (bossPhase)
        {
            case BossPhase.Idle:
                if (idleRotating)
                {
                    IdleRotate();
                }
                else
                {
                    IdleNotRotate();
                }

                if (idleMoving)
                {
                    IdleMove();
                }

                
                // Each arm counts down its own timer, but only arms 0 and 1 map to the left and
                // right triggers; any further arm just resets.
                for (int index = 0; index < arms.Count; index++)
                {
                    arms[index].nextshot -= Time.deltaTime;

                    if (arms[index].nextshot <= 0)
                    {
                        if (index == 0)
                        {
                            StartShoot("left");
                        }
                        else if (index == 1)
                        {
                            StartShoot("right");
                        }

                        // Refill with a fixed cooldown; no bullet spawns here, only the animation
                        // trigger is set.
                        arms[index].nextshot = bossConfig.shootCooldown;
                    }
                }

                break;
            case BossPhase.BombStart:
                // The trigger is set once; Bomb then waits until ThrowEnd, called from the
                // animation, returns the boss to Idle.
                StartShootBomb();
                bossPhase = BossPhase.Bomb;
                break;
            case BossPhase.Bomb:
                break;
            case BossPhase.Target:
                // Turn one step toward the target per physics step; TargetDone returns to Idle
                // once the turn finishes.
                bool success = RotateToTarget(target.transform);
                TargetDone(success);
                break;
            case BossPhase.DeadStart:
                bossPhase = BossPhase.Dead;
                // Spawn the death effect and hide the first child, after which Dead counts
                // deadtime down.
                Instantiate(dieParticle, transform.position, Quaternion.identity);
                transform.GetChild(0).gameObject.SetActive(false);
                break;
            case BossPhase.Dead:
                deadtime -= Time.deltaTime;
                if (deadtime <= 0)
                {
                    bossPhase = BossPhase.DeadEnd;
                }
                break;
            case BossPhase.DeadEnd:
                // Nothing here leaves DeadEnd, so GameFinished(true) is called on every physics
                // step while this phase holds.
                FindObjectOfType<ScoreSetter>().GameFinished(true);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Overrides one or both idle flags, keeps the other, and maps the pair to an IdleStates value.
    /// Example: ChangeIdle(false) while moving and rotating yields MoveToPoint, which also picks a
    /// fresh destination.
    /// </summary>
    private void ChangeIdle(bool? doRotate = null, bool? doMovement = null)
    {
        doRotate ??= idleRotating;
        doMovement ??= idleMoving;

        if (doMovement.Value && doRotate.Value)
            ChangeIdle(IdleStates.MoveAndRotate);
        else if (doMovement.Value)
            ChangeIdle(IdleStates.MoveToPoint);
        else if (!doRotate.Value)
            ChangeIdle(IdleStates.NotRotating);
        else if (doRotate.Value)
            ChangeIdle(IdleStates.Rotating);
    }

    /// <summary>
    /// Sets both flags for the chosen state; the two moving states also pick a new destination
    /// through IdleMoveStart.
    /// </summary>
    private void ChangeIdle(IdleStates newState)
    {
        _idleStates = newState;
        switch (_idleStates)
        {
            case IdleStates.Rotating:
                idleRotating = true;
                idleMoving = false;
                break;
            case IdleStates.NotRotating:
                idleRotating = false;
                idleMoving = false;
                break;
            case IdleStates.MoveToPoint:
                IdleMoveStart();
                idleMoving = true;
                idleRotating = false;
                break;
            case IdleStates.MoveAndRotate:
                IdleMoveStart();
                idleMoving = true;
                idleRotating = true;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// Returns true unless the angle from the boss's forward vector to some player lies strictly
    /// between 0 and 45 degrees.
    /// </summary>
    private bool CheckPlayerInView()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            bossPhase = BossPhase.Target;
        }
        List<float> viewCheck = new List<float>();
        foreach (GameObject player in players)
        {
            Vector2 playerDirection = (player.transform.position - rb.transform.position);
            viewCheck.Add(Vector2.Angle(rb.transform.forward, playerDirection));
        }

        bool b = true;
        foreach (float value in viewCheck)
        {
            if (0 < value && value < 45 ||
                -45 < value && value < 0)
            {
                b = false;
            }
        }
        
        return b;
    }

    /// <summary>
    /// Uniform pick, since int Range excludes the upper bound; an empty player list makes the
    /// indexer throw.
    /// </summary>
    private GameObject FindTarget()
    {
        int index = UnityEngine.Random.Range(0, players.Count);
        return players[index];
    }

    /// <summary>
    /// Only a finished turn ends targeting; the boss then resumes Idle with both idle flags
    /// cleared.
    /// </summary>
    private void TargetDone(bool finished)
    {
        if (!finished) return;
        
        ChangeIdle(IdleStates.NotRotating);
        bossPhase = BossPhase.Idle;
    }

    /// <summary>
    /// Computes the turn needed so that rotation 0 faces world up. atan2 gives the target's world
    /// angle; subtract 90, then the current rotation. Example: a target straight left gives
    /// 180-90-0 = 90, which is below 180, so the boss turns positive. Returns true once within the
    /// dead zone of 0, or exactly at 180.
    /// </summary>
    public bool RotateToTarget(Transform targetTransform)
    {
        Vector3 toTarget = targetTransform.position - gameObject.transform.position;
        float angle = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg - 90 - rb.rotation;
        float direction = 1;
        var rotating = true;
        // C# % keeps the sign, so add 360 and apply % again to land in [0,360); for example, -30
        // becomes 330.
        angle = angle % 360 + 360;
        angle %= 360;
        if (angle > 360 - targetDeadzoneAngle || angle < targetDeadzoneAngle)
        {
            rotating = false;
        }
        else if (angle < 180)
        {
            direction = 1;
            rotating = true;
        } else if (angle > 180)
        {
            direction = -1;
            rotating = true;
        } else rotating = false;
        
        if (rotating)
            rb.MoveRotation(rb.rotation + bossConfig.retargetRotationSpeed * Time.fixedDeltaTime * direction);
        return !rotating;
    }

    /// <summary>
    /// Picks a random point inside the world bounds of the move area sprite as the next
    /// destination.
    /// </summary>
    private void IdleMoveStart()
    {
        Bounds bounds = moveArea.bounds;
        MinMaxFloat xRange = new MinMaxFloat
        {
            min = bounds.min.x,
            max = bounds.max.x
        };
        MinMaxFloat yRange = new MinMaxFloat
        {
            min = bounds.min.y,
            max = bounds.max.y
        };
        movementPoint = new Vector3(xRange.RandomValue, yRange.RandomValue);
    }
    
    private void IdleMove()
    {
        Vector2 directionVector = movementPoint - rb.position;
        // Within 0.5 units counts as arrived: movement stops, while the rotate flag keeps its
        // current value.
        if (directionVector.magnitude > 0.5)
        {
            // Moves toward the point at movementSpeed units per second.
            rb.MovePosition(rb.position + bossConfig.movementSpeed * 1 * Time.fixedDeltaTime * directionVector.normalized);
        }
        else
        {
            ChangeIdle(null, false);
        }
    }
    
    /// <summary>
    /// Rotates at rotationSpeed degrees per second. When rotatingTime runs out, it refills the
    /// timer, flips the direction with even odds and switches rotation off, keeping the move flag.
    /// </summary>
    private void IdleRotate()
    {
        rb.MoveRotation(rb.rotation + bossConfig.rotationSpeed * Time.fixedDeltaTime * rotationDirection);
        rotatingTime -= Time.deltaTime;
        if (rotatingTime <= 0)
        {
            rotatingTime = bossConfig.rotationChange.RandomValue;
            if (UnityEngine.Random.Range(0f, 1f) > 0.5f) rotationDirection *= -1;
            
            ChangeIdle(false);
        }
    }
    
    /// <summary>
    /// When the still period ends, rotation is switched back on; if the boss is also moving, this
    /// becomes MoveAndRotate with a new destination.
    /// </summary>
    private void IdleNotRotate()
    {
        notRotatingTime -= Time.deltaTime;
        if (notRotatingTime <= 0)
        {
            notRotatingTime = bossConfig.notRotate.RandomValue;
            
            ChangeIdle(true);
        }
    }

    
    /// <summary>
    /// Spawns a bullet at the arm's spawn point, starts it along that spawn's forward vector, and
    /// plays the shot sound.
    /// </summary>
    public void ShootBullet(Transform t)
    {
        Instantiate(bulletPrefab, t.position, Quaternion.identity).GetComponent<IProjectileBehavior>()
            .EnableMovement(t.forward);

        SFX.PlayGlobal(SFXCategory.BOSS_Shoot_Bullet);
    }

    /// <summary>
    /// Only sets the animation trigger; the bullet appears when the animation event calls Shooting.
    /// </summary>
    public void StartShoot(string side)
    {
        switch (side)
        {
            case "left":
                animator.SetTrigger("ShootLeft");
                break;
            case "right":
                animator.SetTrigger("ShootRight");
                break;
        }
    }

    /// <summary>
    /// Animation event target; any side other than left or right is ignored.
    /// </summary>
    public void Shooting(string side)
    {
        switch (side)
        {
            case "left":
                ShootBullet(arms[0].bulletSpawn);
                break;
            case "right":
                ShootBullet(arms[1].bulletSpawn);
                break;
        }
    }

    /// <summary>
    /// Checks before subtracting, so the bomb phase starts on the frame after the countdown first
    /// reaches zero; the countdown is then refilled.
    /// </summary>
    private void CheckBomb()
    {
        if (nextBomb <= 0)
        {
            bossPhase = BossPhase.BombStart;
            nextBomb = bossConfig.bombCooldown.RandomValue;
        }

        nextBomb -= Time.deltaTime;
    }

    public void StartShootBomb()
    {
        animator.SetTrigger("BombThrow");
    }
    public void ShootBomb()
    {
        // Spawns the bomb and turns it about z by the signed angle from world right to the spawn's
        // forward vector.
        var bomb = Instantiate(bombPrefab, bombSpawn.position, Quaternion.identity);
        bomb.transform.rotation = Quaternion.identity;
        bomb.transform.Rotate(Vector3.forward,Vector2.SignedAngle(Vector2.right, bombSpawn.forward) );
    }

    public void ThrowEnd()
    {
        // Sets Idle unconditionally, which ends the Bomb phase.
        bossPhase = BossPhase.Idle;
    }

    /// <summary>
    /// Entry point for weak spot hits: applies the damage, then notifies any OnBossDamage
    /// subscribers.
    /// </summary>
    public void OnBossHit(float amount)
    {
        TakeDamage(amount);
        OnBossDamage?.Invoke();
    }

    public void TakeDamage(float amount)
    {
        animator.SetTrigger("GetHit");
        Debug.Log($"Damage: {amount}");
        health -= amount;
        // The share of health lost drives the tint; at 75 of 100 health the value is 0.25, a
        // quarter of the way from white to red.
        float value = 1 - (health / bossConfig.bossHealth);
        renderer.material.color = Color.Lerp(Color.white, Color.red, value);
        DamageIndicator();
        
        if (health <= 0)
        {   
            bossPhase = BossPhase.DeadStart;
            health=0;
        }
    }

    // Sets the damage indicator
    private void DamageIndicator()
    {
        StartCoroutine(damageChange());
    }

    // A damage indicator if the boss gets hit.
    private IEnumerator damageChange() {
        // Flashes _Emission white, black, white, black at 0.3 second steps; hits that land close
        // together start coroutines that overlap.
        renderer.material.SetColor("_Emission", Color.white);
        yield return new WaitForSeconds(0.3f);
        renderer.material.SetColor("_Emission", Color.black);
        yield return new WaitForSeconds(0.3f);
        renderer.material.SetColor("_Emission", Color.white);
        yield return new WaitForSeconds(0.3f);
        renderer.material.SetColor("_Emission", Color.black);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only an exact RocketBehavior type is handled (subclasses are skipped); it gets
        // setDirection with the vector from the boss centre to the rocket.
        var projectileBehaviour = other.gameObject.GetComponent<IProjectileBehavior>();
        if (projectileBehaviour == null) return;

        if (projectileBehaviour.GetType() == typeof(RocketBehavior))
        {
            
            Vector2 direction = ((RocketBehavior) projectileBehaviour).transform.position -transform.position;
             projectileBehaviour.setDirection(direction);
        }
    }
    
    public float GetHealthPercentage()
    {
        // Remaining health as a share of the configured maximum; for example, 40 of 100 gives 0.4.
        return health / bossConfig.bossHealth;
    }
}
