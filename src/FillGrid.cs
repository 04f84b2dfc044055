using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Puts gridTile on every cell in myWorld's cell bounds. xMax and yMax are exclusive, so a 10x6
/// bounds sets 60 tiles.
/// </summary>
public class FillGrid : MonoBehaviour
{
    public TileBase gridTile;

    // Start is called before the first frame update
    void Start()
    {
        BoundsInt bounds = world.theWorld.myWorld.cellBounds;
        Tilemap me = GetComponent<Tilemap>();

        for (int i = bounds.xMin; i < bounds.xMax; i++)
        {
            for (int j = bounds.yMin; j < bounds.yMax; j++)
            {
                me.SetTile(new Vector3Int(i, j, 0), gridTile);
            }
        }
    }
}
