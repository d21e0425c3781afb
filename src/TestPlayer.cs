/*
 * Test controller. Player 0 fires one of two projectile prefabs with Fire1 or Fire2, spawned a
 * fifth of a unit along the object's up vector, at most once every 0.1 s. Each physics step it
 * pushes the rigidbody with force from the input axes. A stun timer counts down toward zero and is
 * clamped there.
 */
using UnityEngine;

public class TestPlayer : MonoBehaviour
{

    public int playerID;
    public float speed;
    private Rigidbody2D rb2d;
    private float _fireRate = 0.1f;
    /// <summary>
    /// Shared by both fire buttons, so at most one projectile spawns per frame, and Fire1 wins when
    /// both are held.
    /// </summary>
    private float _nextFire;
    private float stunDuration;

    [SerializeField]
    public GameObject spawnedProjectile;

    [SerializeField]
    public GameObject spawnedProjectile2;
    // Use this for initialization
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (Input.GetButton("Fire1") && Time.time > _nextFire && playerID == 0)
        {
            _nextFire = Time.time + _fireRate;
            Transform t = transform;
            Vector3 pos = transform.up / 5;
            
            Instantiate(spawnedProjectile, t.position + pos, t.rotation);
        }

        // Fire1 has just pushed _nextFire ahead in the same frame, so this check fails whenever
        // both fire.
        if (Input.GetButton("Fire2") && Time.time > _nextFire && playerID == 0) 
        {
            _nextFire = Time.time + _fireRate;
            Transform t = transform;
            Vector3 pos = transform.up / 5;
            
            Instantiate(spawnedProjectile2, t.position + pos, t.rotation);
        }
    }

    void FixedUpdate()
    {
        if (stunDuration > 0)
        {
            stunDuration -= Time.deltaTime;
        }
        else
        {
            stunDuration = 0;
        }

        float moveH = Input.GetAxis("Horizontal");
        float moveV = Input.GetAxis("Vertical");

        Vector2 movement = new Vector2(moveH, moveV);
        

        // Force instead of set velocity: speed builds up over steps and is limited only by the
        // rigidbody's drag.
        rb2d.AddForce(movement * speed);
    }

    private void onStun() { }
}
