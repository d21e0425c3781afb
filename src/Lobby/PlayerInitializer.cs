/*
 * Lobby join screen. Awake clears the shared RegisteredPlayers asset and publishes the configured
 * colours in a static array. Each frame it polls every XInput pad index. A pad's first A press
 * spawns a coloured player bound to that pad, and any Start press loads the main game scene.
 */
using System;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

namespace Lobby
{
    public class PlayerInitializer : MonoBehaviour
    {
        [SerializeField] private GameObject m_playerPrefab;
        [SerializeField] private RegisteredPlayers m_registeredPlayers;
        [SerializeField] private Transform[] m_spawnPoints;
        [SerializeField] private TextMeshProUGUI[] m_playerSpawnText;
        [SerializeField] private Material[] m_playerMaterials;
        [SerializeField] private Color[] m_colors;
        [SerializeField] private Material m_solidMaterial;
        /// <summary>
        /// Static so that projectiles can look up a player's colour by id; Root overwrites it when
        /// the game scene loads.
        /// </summary>
        public static Color[] m_playerColors;

        private void Awake()
        {
            m_registeredPlayers.Reset();
            m_playerColors = m_colors;
        }

        // Update is called once per frame
        void Update()
        {
            foreach (PlayerIndex playerIndex in Enum.GetValues(typeof(PlayerIndex)))
            {
                if (XInputDotNetPure.GamePad.GetState(playerIndex).Buttons.Start== ButtonState.Pressed)
                {
                    SceneManager.LoadScene("MainGame");
                }

                if (XInputDotNetPure.GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed
                    && !m_registeredPlayers.PlayerIds.Contains((int) playerIndex))
                {
                    m_registeredPlayers.PlayerIds.Add((int) playerIndex);
                    m_playerSpawnText[(int)playerIndex].enabled = false;
                    var player = Instantiate(m_playerPrefab, m_spawnPoints[(int)playerIndex].position, Quaternion.identity);
                    player.GetComponentInChildren<SkinnedMeshRenderer>(true).sharedMaterials = new[]
                    {
                        m_playerMaterials[(int)playerIndex], m_solidMaterial
                    };
                    player.GetComponentInChildren<PlayerInput>().AssignController((int) playerIndex);
                    player.GetComponentInChildren<PlayerController>().PlayerColor = m_colors[(int)playerIndex];
                }
            }
        }
    }
}
