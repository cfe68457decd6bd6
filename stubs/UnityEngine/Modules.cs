// A plain stand-in for the Unity engine's Tilemaps, UI and SceneManagement modules: only what the
// scripts, the example and the tests call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tile : TileBase
    {
        public Color color = Color.white;
    }

    /// <summary>A cell is drawn with its tile's colour as it was when the cell was set or refreshed.</summary>
    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> m_Tiles = new Dictionary<Vector3Int, TileBase>();
        readonly Dictionary<Vector3Int, Color> m_Drawn = new Dictionary<Vector3Int, Color>();

        public Bounds localBounds { get; private set; }

        public TileBase GetTile(Vector3Int _cell) => m_Tiles.GetValueOrDefault(_cell);

        public void SetTile(Vector3Int _cell, TileBase _tile)
        {
            m_Tiles[_cell] = _tile;
            RefreshTile(_cell);
        }

        public void RefreshTile(Vector3Int _cell)
        {
            if (GetTile(_cell) is Tile tile)
                m_Drawn[_cell] = tile.color;
        }

        public Color GetColor(Vector3Int _cell) => m_Drawn.GetValueOrDefault(_cell);

        /// <summary>Shrinks the bounds to the painted cells; max is exclusive.</summary>
        public void CompressBounds()
        {
            IEnumerable<Vector3Int> cells = m_Tiles.Keys;
            localBounds = new Bounds(new Vector3(cells.Min(c => c.x), cells.Min(c => c.y)), new Vector3(cells.Max(c => c.x) + 1, cells.Max(c => c.y) + 1));
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene asked for last; no scene is loaded.</summary>
        public static string loadedScene;

        public static void LoadScene(string _sceneName)
        {
            loadedScene = _sceneName;
            Debug.Log("LoadScene " + _sceneName);
        }
    }
}
