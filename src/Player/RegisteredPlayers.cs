/*
 * Asset holding the pad indexes that joined in the lobby; Root reads it when the game scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    [CreateAssetMenu(menuName="ScriptableObjects/RegisteredPlayers")]
    public class RegisteredPlayers : ScriptableObject
    {
        public List<int> PlayerIds = new List<int>();

        public void Reset()
        {
            PlayerIds = new List<int>();
        }
    }
}
