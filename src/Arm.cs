/*
 * Holds one boss arm's bullet spawn point and shot countdown.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Arm : MonoBehaviour {
    public Transform bulletSpawn;
    [FormerlySerializedAs("lastshot")]
    public float nextshot;
}
