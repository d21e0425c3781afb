/*
 * Scrolls an endless column of randomly chosen city tiles. Start stacks five tiles upward from the
 * configured starting position and keeps the top of the stack in topEdge. Each frame, Update moves
 * every tile along its local x axis. When a tile drops below the despawn cutoff, Update stacks a
 * new tile and destroys the old one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace City
{
    public class CityScrolling : MonoBehaviour
    {
        public CityConfig cityConfig;
        private List<CityTuple> _activeTiles;
        private float topEdge;

        // Start is called before the first frame update
        void Start()
        {
            _activeTiles = new List<CityTuple>();
            topEdge = cityConfig.startingLocation;
            addFirstTile();
            // addNewTile shifts topEdge by the new tile's size minus the size of the tile passed
            // in. Example from start 0: a first tile of size 10 leaves topEdge at 10. A size-6
            // tile then moves it to 6, is placed there, and leaves topEdge at 12.
            addNewTile(_activeTiles[0]);
            addNewTile(_activeTiles[1]);
            addNewTile(_activeTiles[2]);
            addNewTile(_activeTiles[3]);
        }

        // Update is called once per frame
        void Update()
        {
            float height = -Time.deltaTime * cityConfig.citySpeed;
            Vector3 distancethisFrame = new Vector3(-height, 0, 0);
            // topEdge falls at the same rate the tiles move, so new tiles keep landing at the top
            // of the moving stack.
            topEdge += height;
            // Iterates backwards because tiles are removed inside the loop; new tiles appended at
            // the end are not visited this frame.
            for (int i=_activeTiles.Count-1; i>=0; i--)
            {
                GameObject go = _activeTiles[i].cityTile;
                if(go.transform.position.y < cityConfig.despawnCutoff)
                {
                    // The fifth tile in the list serves as the previous tile for the new tile's
                    // offset.
                    addNewTile(_activeTiles[4]);
                    _activeTiles.Remove(_activeTiles[i]);
                    Destroy(go);
                }
                go.transform.Translate(distancethisFrame);
            }
        }

        private void addNewTile(CityTuple cT)
        {
            int theTile = Random.Range(0, cityConfig.tileSet.Count);
            GameObject go = cityConfig.tileSet[theTile].cityTile;
            int size = cityConfig.tileSet[theTile].tileSize;
            topEdge += (size - cT.tileSize);
            _activeTiles.Add(new CityTuple(Instantiate(go, new Vector3(cityConfig.horizontalTileOffset,
                topEdge, cityConfig.cityDepth), transform.rotation), size));
            topEdge += size;
        }

        private void addFirstTile()
        {
            int theTile = Random.Range(0, cityConfig.tileSet.Count);
            GameObject go = cityConfig.tileSet[theTile].cityTile;
            int size = cityConfig.tileSet[theTile].tileSize;
            _activeTiles.Add(new CityTuple(Instantiate(go, new Vector3(cityConfig.horizontalTileOffset,
                topEdge, cityConfig.cityDepth), transform.rotation), size));
            topEdge += size;
        }
    }
}
