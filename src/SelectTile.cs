/*
 * Highlights the tilemap cell under the mouse on each left click by setting that cell's alpha to
 * 0.8. Before moving the selection it restores full alpha on the previous cell, and it does so
 * again on quit; m_Position is the state these steps share.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class SelectTile : MonoBehaviour
{
	public Grid m_Grid;
    public Tilemap m_Tilemap;
    private Vector3Int m_Position;

    private void HighlightTile()
    {
        Tile tile = m_Tilemap.GetTile(m_Position) as Tile;
        if (tile != null)
        {
            Color color = tile.color;
            // The alpha is set on this cell alone, not on the Tile asset that other cells share.
            color.a = 0.8f;
            // Tile assets normally lock their color, and clearing the flags on this cell lets
            // SetColor take effect.
            m_Tilemap.SetTileFlags(m_Position, TileFlags.None);
            m_Tilemap.SetColor(m_Position, color);
        }
    }

    private void ResetTile()
    {
        Tile tile = m_Tilemap.GetTile(m_Position) as Tile;
        if (tile != null)
        {
            Color color = tile.color;
            color.a = 1.0f;
            m_Tilemap.SetColor(m_Position, color);
        }
    }

    private void OnMouseClick()
    {
        ResetTile();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Intersects the ray with the z = 0 plane: a camera at z = -10 looking along +z gives t =
        // 10.
        Vector3 pos = ray.GetPoint(-ray.origin.z / ray.direction.z);
        m_Position = m_Grid.WorldToCell(pos);
        HighlightTile();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnMouseClick();
        }
    }

    void OnApplicationQuit()
    {
        ResetTile();
    }
}
