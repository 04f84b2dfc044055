/*
 * Scene singleton holding the level's tilemaps and data. Awake sets theWorld, so other scripts can
 * read the tilemaps, draft budget, par and pickup sprite in their Start.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public struct spotinformation
{
  public Vector3 destination;
  public Vector3 direction;
  public bool dead;
}

public class world : MonoBehaviour
{
  public static world theWorld;
  public Tilemap myWorld;

  public Tilemap semisolid;
  public Tilemap invis;
  /// <summary>
  /// May be left unassigned; the moving hazard checks it for null before use.
  /// </summary>
  public Tilemap foesonly;

    public GameObject grid;

  public string Levelname;

  public Sprite pickupimg;

  public int draftpoints;

  public int expectedTurns;
  public int turn;

  private void Awake()
  {
    theWorld = this;
  }
}
