/*
 * Moves a hazard by movementDirection one grid cell per active turn, bouncing back and forth, and
 * hurts the player on contact. NextMove picks the next cell, and Update slides between cells over
 * player.ANIM_TIME. The turn counter and moveDelay work as in the walking enemy.
 */
using UnityEngine;

public class MovingSpike : MonoBehaviour, IActor
{
    private float animationStart;

    private Vector3 oldpos;
    private Vector3 newpos;

    private Vector3Int cellPosition;

    /// <summary>
    /// Offset in cells per move; it is negated on every bounce.
    /// </summary>
    public Vector2Int movementDirection = new Vector2Int(0,1);

    private Animator anim;

    private int moveIdx;
    public int moveDelay = 1;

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
            anim.speed = 0;
        }
    }

    public void NextMove()
    {
        if (moveIdx%(moveDelay+1) == 0)
        {
            Vector3Int temp = cellPosition;
            temp.x += movementDirection.x;
            temp.y += movementDirection.y;
            
            // foesonly is checked for null first because that tilemap may be left unassigned in a
            // level.
            if (world.theWorld.myWorld.GetTile(temp) != null || world.theWorld.semisolid.GetTile(temp) != null || world.theWorld.invis.GetTile(temp) != null
            || (world.theWorld.foesonly != null && world.theWorld.foesonly.GetTile(temp) != null))
            {
                // On a bounce the spike steps the opposite way in the same turn. That cell is not
                // checked again, so it is taken even if it is blocked.
                movementDirection *= -1;
                temp = cellPosition;
                temp.x += movementDirection.x;
                temp.y += movementDirection.y;
            }
            
            cellPosition = temp;
        }

         // These lines run on skipped turns too. newpos is then the unchanged cell, so the spike
         // stays in place while the animation restarts.
         oldpos = transform.position;
            newpos = world.theWorld.myWorld.GetCellCenterWorld(cellPosition);
            animationStart = Time.time;
        anim.Play("bird-fly", -1);
        anim.speed = 1;

        moveIdx++;
    }
}
