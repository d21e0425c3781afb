/*
 * Spawns the match's players in the game scene. Each id in RegisteredPlayers gets a player at its
 * own spawn point, with its own material, colour and pad. If the list is empty, one player on pad
 * 0 is created under the parent transform instead. Update returns to scene 0 when any registered
 * pad presses Back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public class Root : MonoBehaviour
    {
        [SerializeField] private GameObject PlayerPrefab;
        [SerializeField] private RegisteredPlayers m_registeredPlayers;
        [SerializeField] private Transform[] m_spawnPoints;
        [SerializeField] private Transform m_parent;
        [SerializeField] private Material[] m_playerMaterials;
        [SerializeField] private Color[] m_colors;
        [SerializeField] private Material m_solidMaterial;

        void Awake()
        {
            // The fallback pad-0 player is not added to PlayerIds, so the Back check in Update
            // never sees its pad.
            if (m_registeredPlayers.PlayerIds.Count == 0)
            {
                var player = Instantiate(PlayerPrefab, m_spawnPoints[0].position, m_spawnPoints[0].rotation);
                player.transform.parent = m_parent;
                player.GetComponentInChildren<PlayerInput>().AssignController(0);
                player.GetComponentInChildren<SkinnedMeshRenderer>(true).sharedMaterials = new[]
                {
                    m_playerMaterials[0], m_solidMaterial
                };
                player.GetComponentInChildren<PlayerController>().PlayerColor = m_colors[0];
            }

            foreach (var id in m_registeredPlayers.PlayerIds)
            {
                // Ids index the spawn, material and colour arrays directly.
                var player = Instantiate(PlayerPrefab, m_spawnPoints[id].position, m_spawnPoints[id].rotation);
                player.GetComponentInChildren<SkinnedMeshRenderer>(true).sharedMaterials = new[]
                {
                    m_playerMaterials[id], m_solidMaterial
                };
                player.GetComponentInChildren<PlayerController>().PlayerColor = m_colors[id];
                player.GetComponentInChildren<PlayerInput>().AssignController(id);
            }
            
            // Publishes this scene's colours to the static table that RocketBehavior indexes by
            // player id.
            Lobby.PlayerInitializer.m_playerColors = m_colors;
        }

        private void Update()
        {
            foreach (var playerId in m_registeredPlayers.PlayerIds)
            {
                if (XInputDotNetPure.GamePad.GetState((XInputDotNetPure.PlayerIndex)playerId).Buttons.Back == XInputDotNetPure.ButtonState.Pressed)
                {
                    SceneManager.LoadScene(0);
                }
            }
        }
    }
}
