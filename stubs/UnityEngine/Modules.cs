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

    public enum TileFlags { None = 0, LockColor = 1 }

    /// <summary>A cell is drawn with its tile's colour as it was when the cell was set or refreshed,
    /// or with the colour set on the cell once its LockColor flag is cleared.</summary>
    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> m_Tiles = new Dictionary<Vector3Int, TileBase>();
        readonly Dictionary<Vector3Int, Color> m_Drawn = new Dictionary<Vector3Int, Color>();
        readonly HashSet<Vector3Int> m_ColorUnlocked = new HashSet<Vector3Int>();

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

        public void SetTileFlags(Vector3Int _cell, TileFlags _flags)
        {
            if (_flags.HasFlag(TileFlags.LockColor))
                m_ColorUnlocked.Remove(_cell);
            else
                m_ColorUnlocked.Add(_cell);
        }

        public void SetColor(Vector3Int _cell, Color _color)
        {
            if (m_ColorUnlocked.Contains(_cell))
                m_Drawn[_cell] = _color;
        }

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
