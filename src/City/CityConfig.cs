/*
 * Asset of tuning values for the scrolling city and its health, with a pool of tile prefabs, each
 * paired with the vertical size used when stacking it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace City
{
    [CreateAssetMenu(menuName = "ScriptableObjects/CityConfig")]
    public class CityConfig : ScriptableObject
    {
        public int NumberOfStonesTillDeath;
        public float citySpeed;
        public float cityDepth;
        public float startingLocation;
        public float horizontalTileOffset;
        public float despawnCutoff;
        public List<CityTuple> tileSet;
    }

    [System.Serializable]
    public class CityTuple
    {
        public GameObject cityTile;
        /// <summary>
        /// Height added to the stack top when this tile is placed.
        /// </summary>
        public int tileSize;
        public CityTuple(GameObject g, int t)
        {
            cityTile = g;
            tileSize = t;
        }
    }
}
