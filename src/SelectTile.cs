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
            // The alpha is set on the Tile asset, so every cell using that asset dims, not just
            // this one.
            color.a = 0.8f;
            tile.color = color;
            m_Tilemap.RefreshTile(m_Position);
        }
    }

    private void ResetTile()
    {
        Tile tile = m_Tilemap.GetTile(m_Position) as Tile;
        if (tile != null)
        {
            Color color = tile.color;
            color.a = 1.0f;
            tile.color = color;
            m_Tilemap.RefreshTile(m_Position);
        }
    }

    private void OnMouseClick()
    {
        // Restores the previous cell before moving on, so only one tile stays dimmed at a time.
        ResetTile();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Intersects the click ray with the z = 0 plane: the distance along the ray is -origin.z /
        // direction.z, so a camera at z = -10 looking along +z gives 10.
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
