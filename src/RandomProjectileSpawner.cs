/*
 * Spawns a rocket at this object's position every 1.5 seconds, forever, with the first spawn in
 * Start. Each spawn uses a random rotation with only its x and y components zeroed.
 */
using System.Collections;
using UnityEngine;

public class RandomProjectileSpawner : MonoBehaviour
{
    [SerializeField] GameObject rocket;
    [SerializeField] Player.RegisteredPlayers _players;
    GameObject _playerList;

    void Start()
    {
        StartCoroutine("LaunchProjektile", 1.5f);
    }

    IEnumerator LaunchProjektile(float secondstoWait)
    {
        while(true == true)
        {
            Quaternion rotation = Random.rotation;
            rotation.x = 0;
            rotation.y = 0;
            Instantiate(rocket, transform.position, rotation);
            yield return new WaitForSeconds(secondstoWait);
        }
    }
}
