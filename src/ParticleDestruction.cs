/*
 * Destroys its GameObject once the attached ParticleSystem has no live particles left; without
 * one, the object is never destroyed.
 */
using UnityEngine;

public class ParticleDestruction : MonoBehaviour
{
    private ParticleSystem ps;

    public void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Update()
    {
        if (ps && !ps.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
