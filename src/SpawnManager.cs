/*
 * Builds the board over the tilemap's painted bounds and places players at the corners and rocks
 * and resources at random cells. It then keeps a cell-to-object occupancy map, rebuilt in
 * LateUpdate every frame. Other code reads the map through GetObjectAtPosition, reports deaths
 * through IDied, and calls RespawnAnInactiveResource to bring back a pickup on a free cell. Awake
 * must run first, because it creates the fixed key set that every lookup and rebuild relies on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class SpawnManager : MonoBehaviour
{
    public Tilemap m_Tilemap;
    public GameObject[] m_Players;
    public GameObject[] m_Rocks;
    public GameObject[] m_Resources;
    public GameObject m_Croc;
    /// <summary>
    /// Margin in cells kept between resources and the map edges.
    /// </summary>
    public int m_ResourceOffest = 4;
    public int m_RoundsToRespawn = 2;
    /// <summary>
    /// Death counter per player, keyed by GameObject; only players registered in Awake are counted.
    /// </summary>
    private Dictionary<GameObject, int> m_PlayerDeathsMap = new Dictionary<GameObject, int>();

    /// <summary>
    /// Keys are fixed in Awake to every in-bounds cell, and a null value marks an empty cell.
    /// Positions outside the bounds are never stored, so objects there are left off the map.
    /// </summary>
    private Dictionary<Vector2Int, GameObject> m_MapPositions = new Dictionary<Vector2Int, GameObject>();

    void Awake()
    {
        // Shrinks the bounds to the painted tiles so the corner cells lie on real tiles.
        m_Tilemap.CompressBounds();
        Bounds localBounds = m_Tilemap.localBounds;

        // Half-open range: with min.x = -5 and max.x = 5, x runs from -5 to 4, giving 10 columns.
        for (int x = Mathf.RoundToInt(localBounds.min.x); x < Mathf.RoundToInt(localBounds.max.x); x++)
        {
            for (int y = Mathf.RoundToInt(localBounds.min.y); y < Mathf.RoundToInt(localBounds.max.y); y++)
            {
                m_MapPositions.Add(new Vector2Int(x, y), null);
            }
        }

        List<Vector3> spawnPos = new List<Vector3>();

        Vector3 minMapLimit = localBounds.min;
        // Index of the last cell on each axis: 4 in the example above.
        Vector3 maxMapLimit = new Vector3(localBounds.max.x - 1, localBounds.max.y - 1, 0);

        // Corners in order top-left, bottom-left, bottom-right, top-right; player i gets
        // spawnPos[i], so m_Players may hold at most four entries.
        spawnPos.Add(new Vector3(localBounds.min.x, maxMapLimit.y, 0));
        spawnPos.Add(new Vector3(localBounds.min.x, localBounds.min.y, 0));
        spawnPos.Add(new Vector3(maxMapLimit.x, localBounds.min.y, 0));
        spawnPos.Add(new Vector3(maxMapLimit.x, maxMapLimit.y, 0));

        for (int i = 0; i < m_Players.Length; i++)
        {
            m_Players[i].GetComponent<PlayerMovement>().SetInitialPostion(spawnPos[i]);
            m_PlayerDeathsMap.Add(m_Players[i], 0);
        }

        List<GameObject> tmpList = new List<GameObject>();

        for (int i = 0; i < m_Rocks.Length; i++)
        {
            // The float range includes both ends and is then rounded, keeping rocks one cell
            // inside the edges: with min -5 and max 4 this gives -4 to 3.
            int xSpawn = Mathf.RoundToInt(Random.Range(minMapLimit.x + 1, maxMapLimit.x - 1));
            int ySpawn = Mathf.RoundToInt(Random.Range(minMapLimit.y + 1, maxMapLimit.y - 1));
            m_Rocks[i].transform.position = new Vector3(xSpawn, ySpawn, 0);
            tmpList.Add(m_Rocks[i]);
        }
        for (int i = 0; i < m_Resources.Length; i++)
        {
            // With an offset of 4 and the same bounds, resources land only at -1 or 0 on each
            // axis.
            int xSpawn = Mathf.RoundToInt(Random.Range(minMapLimit.x + m_ResourceOffest, maxMapLimit.x - m_ResourceOffest));
            int ySpawn = Mathf.RoundToInt(Random.Range(minMapLimit.y + m_ResourceOffest, maxMapLimit.y - m_ResourceOffest));
            m_Resources[i].transform.position = new Vector3(xSpawn, ySpawn, 0);
            tmpList.Add(m_Resources[i]);
        }

        // Compares every pair: when object j shares a cell with object i or sits at the origin, it
        // is moved to a random inner cell and j-- repeats the test for the same j.
        for (int i = 0; i < tmpList.Count; i++)
        {
            for(int j = 0; j < tmpList.Count; j++)
            {
                if (i != j)
                {
                    if (tmpList[j].transform.position == tmpList[i].transform.position || (tmpList[j].transform.position.x == 0 && tmpList[j].transform.position.y == 0))
                    {
                        int xSpawn = Mathf.RoundToInt(Random.Range(minMapLimit.x + 1, maxMapLimit.x - 1));
                        int ySpawn = Mathf.RoundToInt(Random.Range(minMapLimit.y + 1, maxMapLimit.y - 1));
                        tmpList[j].transform.position = new Vector3(xSpawn, ySpawn);
                        j--;
                    }
                }
            }
        }
        // Fills the occupancy map with the initial placements.
        ReinitMap();
        Debug.Log(m_MapPositions);
    }

    public void IDied(GameObject _gameObject)
    {
        // Only objects tagged Player that were registered in Awake are counted.
        if(_gameObject.tag == "Player" && m_PlayerDeathsMap.ContainsKey(_gameObject))
        {
            Debug.Log("IDied " + _gameObject);
            m_PlayerDeathsMap[_gameObject]++;
            // With m_RoundsToRespawn = 2, the first call sets the count to 1 and the second to 2,
            // which resets it and revives the player. Since counting starts at 1, a setting of 0
            // or below never matches.
            if(m_PlayerDeathsMap[_gameObject] == m_RoundsToRespawn)
            {
                m_PlayerDeathsMap[_gameObject] = 0;
                _gameObject.GetComponent<PlayerMovement>().Revive();
            }
        }
    }

    public GameObject GetObjectAtPosition(Vector3 pos)
    {
        // Rounds to the nearest cell, so (2.6, -0.4) becomes (3, 0); exact halves round to the
        // even integer.
        Vector2Int vec = new Vector2Int(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y));

        // Returns null both for empty cells and for positions out of bounds.
        if (m_MapPositions.ContainsKey(vec))
        {
            return m_MapPositions[vec];
        }
        else
        {
            return null;
        }
    }

    #region Map
    /// <summary>
    /// Runs after every Update, so the map shows this frame's moves, while queries made during
    /// Update see the previous frame's layout.
    /// </summary>
    void LateUpdate()
    {
        ReinitMap();
    }

    void ReinitMap()
    {
        // The keys are copied because assigning through the indexer while enumerating the live key
        // collection invalidates the enumerator.
        foreach (Vector2Int key in new List<Vector2Int>(m_MapPositions.Keys))
        {
            m_MapPositions[key] = null;
        }

        // Later passes overwrite earlier ones on a shared cell, so the croc wins over resources,
        // resources over rocks, and rocks over players. Inactive players and resources are
        // skipped, but rocks are placed whether active or not.
        for (int i = 0; i < m_Players.Length; i++)
        {
            if (m_Players[i]==null)
                continue;
            if (!m_Players[i].activeSelf)
                continue;
            Vector2Int vec = new Vector2Int(Mathf.RoundToInt(m_Players[i].transform.position.x), Mathf.RoundToInt(m_Players[i].transform.position.y));
            if (m_MapPositions.ContainsKey(vec))
            {
                m_MapPositions[vec] = m_Players[i];
            }
        }

        for (int i = 0; i < m_Rocks.Length; i++)
        {
            if (m_Rocks[i] == null)
                continue;
            Vector2Int vec = new Vector2Int(Mathf.RoundToInt(m_Rocks[i].transform.position.x), Mathf.RoundToInt(m_Rocks[i].transform.position.y));
            if (m_MapPositions.ContainsKey(vec))
            {
                m_MapPositions[vec] = m_Rocks[i];
            }
        }

        for (int i = 0; i < m_Resources.Length; i++)
        {
            if (m_Resources[i] == null)
                continue;
            if (!m_Resources[i].activeSelf)
                continue;
            Vector2Int vec = new Vector2Int(Mathf.RoundToInt(m_Resources[i].transform.position.x), Mathf.RoundToInt(m_Resources[i].transform.position.y));
            if (m_MapPositions.ContainsKey(vec))
            {
                m_MapPositions[vec] = m_Resources[i];
            }
        }

        {
            // m_Croc has no null check and must be assigned.
            Vector2Int vec = new Vector2Int(Mathf.RoundToInt(m_Croc.transform.position.x), Mathf.RoundToInt(m_Croc.transform.position.y));
            if (m_MapPositions.ContainsKey(vec))
            {
                m_MapPositions[vec] = m_Croc;
            }
        }
    }
    #endregion

    #region Resources
    /// <summary>
    /// Activates the first inactive resource in array order, at most one per call, and tries random
    /// inner cells until the occupancy map shows an empty one.
    /// </summary>
    public void RespawnAnInactiveResource()
    {
        Debug.Log("Respawn");
        for (int i = 0; i < m_Resources.Length; i++)
        {
            Debug.Log(m_Resources[i] + " is active: " + m_Resources[i].activeSelf.ToString());
            if (m_Resources[i].activeSelf == false)
            {
                Bounds localBounds = m_Tilemap.localBounds;
                Vector3 minMapLimit = localBounds.min;
                Vector3 maxMapLimit = new Vector3(localBounds.max.x - 1, localBounds.max.y - 1, 0);

                bool posFound = false;
                while (!posFound)
                {
                    int xSpawn = Mathf.RoundToInt(Random.Range(minMapLimit.x + m_ResourceOffest, maxMapLimit.x - m_ResourceOffest));
                    int ySpawn = Mathf.RoundToInt(Random.Range(minMapLimit.y + m_ResourceOffest, maxMapLimit.y - m_ResourceOffest));
                    if (m_MapPositions[new Vector2Int(xSpawn, ySpawn)] == null)
                    {
                        Debug.Log("Found resource: " + m_Resources[i]);
                        m_Resources[i].transform.position = new Vector3(xSpawn, ySpawn, 0);
                        posFound = true;
                    }
                }
                // Activates the resource only after moving it, so the next rebuild records it at
                // its new cell.
                m_Resources[i].SetActive(true);
                break;
            }
        }
    }
    #endregion
}
