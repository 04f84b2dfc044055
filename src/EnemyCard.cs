/*
 * Moves an enemy one grid cell left or right per turn and hurts the player on contact. Each
 * NextMove call counts as one turn, and only every (moveDelay+1)-th call actually moves. The enemy
 * turns around at walls or ledges. NextMove sets oldpos, newpos and animationStart, and Update
 * then slides the sprite between those cells over player.ANIM_TIME.
 */
using UnityEngine;

public class EnemyCard : MonoBehaviour, IActor
{
    /// <summary>
    /// Time at which the current step began; Update measures the slide from this value.
    /// </summary>
    private float animationStart;

    private Vector3 oldpos;
    private Vector3 newpos;

    private Vector3Int cellPosition;

    /// <summary>
    /// One-cell downward offset, subtracted from the target cell to look at the tile beneath it.
    /// </summary>
    private Vector3Int ey = new Vector3Int(0,1,0);

    private Animator anim;

    public bool movingRight = true;
    private int moveIdx;
    public int moveDelay;

    // Start is called before the first frame update
    void Start()
    {
        cellPosition = world.theWorld.myWorld.WorldToCell(transform.position);
        newpos = oldpos = transform.position;
        anim = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            player.thePlayer.Hurt();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animationStart + player.ANIM_TIME > Time.time)
        {
            transform.position = Vector3.Lerp(oldpos, newpos, (Time.time - animationStart) / player.ANIM_TIME);
        }
        else
        {
            transform.position = newpos;
            // Once the slide has finished, the sprite snaps to the cell centre and the walk
            // animation freezes until the next move.
            anim.speed = 0;
        }
    }

    public void NextMove()
    {
        // With moveDelay 2, moves happen when moveIdx is 0, 3, 6 and so on; moveIdx still
        // increases on skipped turns.
        if (moveIdx%(moveDelay+1) == 0)
        {
            Vector3Int temp = cellPosition;
            temp.x += movingRight ? 1 : -1;

            // Reverses if the target cell holds a tile on the solid, semisolid or invis maps, or
            // if the cell below it has no solid or semisolid tile.
            if (world.theWorld.myWorld.GetTile(temp) != null || world.theWorld.semisolid.GetTile(temp) != null || world.theWorld.invis.GetTile(temp) != null ||
                ((world.theWorld.myWorld.GetTile(temp - ey) == null) && (world.theWorld.semisolid.GetTile(temp - ey) == null) && (world.theWorld.semisolid.GetTile(temp - ey) == null)))
            {
                movingRight = !movingRight;
                transform.localScale = new Vector3(movingRight ? 1 : -1, 1, 1);
                // On reversal the enemy stays in its current cell for this turn and only flips its
                // facing.
                temp = cellPosition;
            }

            cellPosition = temp;

            oldpos = transform.position;
            newpos = world.theWorld.myWorld.GetCellCenterWorld(cellPosition);
            animationStart = Time.time;
            anim.Play("card_walk", -1);
            anim.speed = 1;
        }
        moveIdx++;  
    }
}
