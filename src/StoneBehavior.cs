/*
 * Drives a thrown stone. Each physics step advances a normalized flight time. That time selects a
 * per-step distance from movementCurve and a size increase from sizeCurve. At start a landing
 * marker is spawned at the predicted end point, and the flight is shortened until the marker is on
 * screen. Past hitboxDelay the collider turns on. At time 1 a ray from the camera through the
 * marker picks water or city, plays a sound, spawns particles, damages the city on a land hit, and
 * destroys the stone. Grabbing freezes it, and EnableMovement starts a new throw.
 */
using City;
using Projectiles;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Represents the behavior of the stones on throw and landing.
/// </summary>
public class StoneBehavior : MonoBehaviour, IProjectileBehavior
{
    public StoneConfig stoneConfig;

    /// <summary>
    /// movementCurve gives distance per step (times 0.01 and throwDistMult), and sizeCurve gives
    /// scale added per step; both are read at normalized time 0 to 1.
    /// </summary>
    public AnimationCurve movementCurve, sizeCurve;

    // Reference to the particle that will play upon destruction
    public GameObject explosionParticleSystem;
    public GameObject waterParticleSystem;

    // Number of seconds that this stone has been live for
    private float elapsedTime = 0;

    // The RigidBody 2D component
    private Rigidbody2D _rb;

    //The collider for hitting players
    [SerializeField]
    private Collider2D _col;

    // The target of this stone
    public GameObject targetIndicatior;
    [FormerlySerializedAs("_target")] 
    public GameObject target;

    // The duration of the stun fro this stone
    private float _stunDuration;

    // Check if stone has been grabbed
    private bool _grabbed = false;

    // store start values for later 
    private Vector3 startingScale;
    private Vector3 screenPoint;

    // The distance over replaying
    private double _dist;

    //CheckPoints
    private bool[] _events;

    //Stone Modifiers (Player, Enemy)

    private int _lastGrabbed = -1;
    
    //how much of the curve needs to be used, if the stone would land outside of the screen
    private double edgeFactor = 1;



    // Start is called before the first frame update
    private void Start()
    {
        m_cityRoot = FindObjectOfType<CityRoot>();
        _rb = GetComponent<Rigidbody2D>();
        _col = GetComponent<Collider2D>();
        _col.enabled = false;
        _stunDuration = stoneConfig.stunDuration;
        // Must exist before the first FixedUpdate and before ResetToStartState clears it.
        _events = new bool[2];
        startingScale = transform.localScale;
        // The marker is created at the prediction with edgeFactor 1 and then pulled in by
        // MoveTarget.
        CreateTarget();
        MoveTarget();
    }


    public void FixedUpdate()
    {
        if (!_grabbed)
        {
            //Check if throw is ready to land
            elapsedTime += (float) (Time.fixedDeltaTime * 0.2 * stoneConfig.throwSpeedMult);
            if (elapsedTime > stoneConfig.hitboxDelay & !_events[0])
            {
                StoneLanding();
            }

            // Check if throw has finished
            if (elapsedTime > 1.0 & !_events[1])
            {
                StoneLanded();
            }

            //Evaluated congregated distances from animationCurve
            Transform trans = transform;
            _rb.MovePosition(trans.position + trans.right *
                             (float) (movementCurve.Evaluate(elapsedTime) * 0.01 * stoneConfig.throwDistMult*edgeFactor));

            //Evaluates the size
            float nextSize = sizeCurve.Evaluate(elapsedTime);
            // Additive: the curve value is a per-step increase, not an absolute size, which is why
            // OnGrab restores startingScale.
            transform.localScale += new Vector3(nextSize, nextSize, nextSize);
        }
    }

    /// <summary>
    /// Method that is called upon grab.
    /// </summary>
    public void OnGrab(int playerId)
    {
        _lastGrabbed = playerId;
        transform.localScale = startingScale;
        DisableMovement();
    }

    public void OnPlayerHit(GameObject target)
    {
    }

    /// <summary>
    /// Resets values and moves the stone again.
    /// </summary>
    public void EnableMovement(Vector2 direction)
    {
        ResetToStartState();
        transform.rotation = Quaternion.identity;
        // Rotates so that transform.right points along direction, matching the movement in
        // FixedUpdate.
        transform.Rotate(Vector3.forward, Vector2.SignedAngle(Vector2.right, direction));
        target.transform.position = CalcLandingPos();
        MoveTarget();
        _grabbed = false;
    }

    /// <summary>
    /// Disables the stone from moving and the collider.
    /// </summary>
    public void DisableMovement()
    {
        _grabbed = true;
        _col.enabled = false;
    }

    /// <summary>
    /// Sets all values to their starting point.
    /// </summary>
    private void ResetToStartState()
    {
        elapsedTime = 0;
        edgeFactor = 1;
        _col.enabled = false;
        for (var i = 0; i < _events.Length; i++)
        {
            _events[i] = false;
        }
    }

    private Vector3 CalcLandingPos()
    {
        // Sums all steps: steps per unit of time = 1/(fixedDeltaTime * throwSpeedMult * 0.2), each
        // step moves curve * 0.01 * throwDistMult * edgeFactor. Example: curve integral 0.5, both
        // multipliers 1, 0.02 s steps: 0.5 * 0.01 / 0.004 = 1.25 units.
        _dist = IntegrateCurve(movementCurve, 0f, 1f, 10) * 0.01 * stoneConfig.throwDistMult * edgeFactor /
                (Time.fixedDeltaTime * stoneConfig.throwSpeedMult * 0.2);
        return transform.position + transform.right * (float) _dist;
    }

    public Vector3 CalcLandingPos(Transform t, Vector3 direction, double mult)
    {
        // A mult above 1 becomes 0.9; each off-screen result tries again with 0.1 less.
        if (mult > 1)
            mult = 0.9;
        
        var dist = IntegrateCurve(movementCurve, 0f, 1f, 10) * 0.01 * stoneConfig.throwDistMult * mult /
                (Time.fixedDeltaTime * stoneConfig.throwSpeedMult * 0.2);

        var pos = t.position + t.right * (float) dist;
        if (!IsVisible(Camera.main.WorldToViewportPoint(pos)))
        {
            return CalcLandingPos(t, direction, mult - 0.1d);
        }
        return pos;
    }
    
    private void CreateTarget()
    {
        target = Instantiate(targetIndicatior, CalcLandingPos(), Quaternion.identity);
    }

    private void MoveTarget()
    {
        // Each off-screen pass cuts edgeFactor by 0.1 and recomputes, so the marker steps back
        // toward the thrower until it is strictly inside the viewport.
        while (!IsVisible(Camera.main.WorldToViewportPoint(target.transform.position)))
        {
            edgeFactor -= 0.1;
            target.transform.position = CalcLandingPos();
        }
    }

    public float getStunDuration()
    {
        return _stunDuration;
    }

    public int getDamage()
    {
        return stoneConfig.damageDealt;
    }

    public int getLastPlayer()
    {
        return _lastGrabbed;
    }

    public float getHoldTime()
    {
        return stoneConfig.playerHoldTime;
    }
    
    public bool isStone()
    {
        return true;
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
    }

    // Checkpoint methodes

    public void StoneLanding()
    {
        _events[0] = true;
        _col.enabled = true;
    }

    public void StoneLanded()
    {
        _events[1] = true;
        // Unity destroys the marker only at the end of the frame, so its transform can still be
        // read below.
        Destroy(target);
        _rb.velocity = new Vector2(0, 0);
        var cam = Camera.main;
        RaycastHit hit;
        var cameraPosition = cam.transform.position;
        // A 3D physics ray from the camera toward the marker, up to 300 units; when it hits
        // nothing, no sound, particles or damage occur, but the stone is still destroyed.
        if (Physics.Raycast(cameraPosition, target.transform.position-cameraPosition, out hit, 300))
        {
            var fwd = target.transform.position - cameraPosition;
            fwd.Normalize();
            var hitTransform = hit.transform;

            if (hitTransform.gameObject.layer == 13) //water
            {
                SFX.PlayGlobal(SFXCategory.BOMB_Hit_Water);
                // Placed 3 units from the hit object's origin toward the camera and parented to
                // that object so it moves with it.
                var particle = Instantiate(waterParticleSystem, hitTransform.position - fwd * 3,
                    Quaternion.identity);
                particle.transform.parent = hitTransform;
            }
            else
            {
                SFX.PlayGlobal(SFXCategory.BOMB_Hit_City);
                m_cityRoot.DoDamage();
                var particle = Instantiate(explosionParticleSystem, hitTransform.position - fwd * 3,
                    Quaternion.identity);
                particle.transform.parent = hitTransform;
            }
        }
        
        Destroy(gameObject);
    }
    private CityRoot m_cityRoot;


    //Math

    /// <summary>
    /// Trapezoidal integration of an animation curve.
    /// </summary>
    /// <param name="curve">The animation curve that will be integrated over</param>
    /// <param name="startTime">The start time of the calculation</param>
    /// <param name="endTime">The end time of the calculation</param>
    /// <param name="steps">The amount of steps that the algorithm will use in evaluating the curve</param>
    /// <returns>The value of the integral</returns>
    public static float IntegrateCurve(AnimationCurve curve, float startTime, float endTime, int steps)
    {
        var h = (endTime - startTime) / steps;
        var result = (curve.Evaluate(startTime) + curve.Evaluate(endTime)) / 2;

        for (int i = 1; i < steps; i++)
        {
            result += curve.Evaluate(startTime + i * h);
        }

        return h * result;
    }

    public static bool IsVisible(Vector3 screenPoint)
    {
        // Viewport coordinates must lie strictly between 0 and 1, so points exactly on an edge
        // count as off screen; z is not checked.
        return screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;
    }
}
