/*
 * Spins this object about its local axis at Speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float Speed = 5f;
    public Vector3 axis = Vector3.up;

    void Update()
    {
        transform.Rotate(axis * Speed * Time.deltaTime, Space.Self);
    }
}
