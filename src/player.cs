/*
 * Moves the player on a tile grid by running a string of one-character commands. Execute loads the
 * queue, and each NextMove call takes the next command and dispatches it by whether the cell below
 * is occupied. Every move method sets cellPosition, picks an animation and calls
 * UpdatePlayerLocation, which restarts a lerp that Update draws over ANIM_TIME. cardSuccess gets
 * one entry per consumed command. Blocking is tested against three tilemaps from world.theWorld.
 * Semisolid tiles hold the player up but do not block moves or jumps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

public class player : MonoBehaviour
{
    //Variables
    public static player thePlayer;

    /// <summary>
    /// One frame of a JaggeredAnimation. The frame shows from time, a 0–1 fraction of ANIM_TIME,
    /// and pos is the fraction of the way from oldpos to playerdestination used when lerp is off.
    /// </summary>
    [Serializable]
    public class AnimFrame
    {
        public float pos;
        public float time;
        public Sprite sprite;
    }

    /// <summary>
    /// Looked up by name through SetAnimation. The code uses idle, walk, run, fall, jump, dash and
    /// port. The last frame in array order whose time has passed is shown, so frames listed in
    /// rising time give the latest one started.
    /// </summary>
    [Serializable]
    public class JaggeredAnimation
    {
        public string name;
        public AnimFrame[] frames;
        public bool lerp = true;
    }

    /// <summary>
    /// Seconds each move takes to animate, and the span DoneWithMove waits out.
    /// </summary>
    public static float ANIM_TIME = 0.5f;

    Tilemap worldgrid;
    Tilemap semisolid;
    Tilemap invis;

    /// <summary>
    /// The logical cell the player occupies. Move methods change it first, and UpdatePlayerLocation
    /// turns it into playerdestination.
    /// </summary>
    [HideInInspector]
    public Vector3Int cellPosition;

    public Vector3 playerdestination;
    public Vector3 oldpos;
    public GameObject Losemenu;
    /// <summary>
    /// Pending command characters, taken from the front by getNextInQueue. replay accumulates every
    /// string passed to Execute since Start cleared it.
    /// </summary>
    public string queue = string.Empty;
    public string replay = string.Empty;
    //animation specific things
    [HideInInspector]
    public List<CardSuccess> cardSuccess = new List<CardSuccess>();
    bool facingright = true;
    public int cardPlayingScore;
    public int pickupscollected;
    
    /// <summary>
    /// NextMove appends success for each dispatched command, and move methods overwrite that last
    /// entry with failure. skipped is added for each 'E' dropped from the queue.
    /// </summary>
    public enum CardSuccess
    {
        success,
        failure,
        skipped
    }
    
    public GameObject portalPrefab;
    /// <summary>
    /// While this is null, an 'O' command places a portal. UsePortal destroys it, so the next 'O'
    /// places a new one.
    /// </summary>
    GameObject placedPortal;

    public int hp = 5;  //Luna HP

    AudioSource aud;
    
    public AudioClip hit;
    public AudioClip jump;

    /// <summary>
    /// Set by DoneWithTurn; nothing in this class resets it.
    /// </summary>
    public bool turnwrapup;
    
    public List<JaggeredAnimation> animations = new List<JaggeredAnimation>();

    public Sprite defaultSprite;

    JaggeredAnimation currentAnimation;

    /// <summary>
    /// Starting two ANIM_TIMEs before zero makes DoneWithMove true at once. At time 0 the first
    /// frame gets s = (0 + 1) / 0.5 = 2, clamped to 1.
    /// </summary>
    float animationStart = -2 * ANIM_TIME;
    public SpriteRenderer mySprite;

    /// <summary>
    /// Hurt ignores any turn not past this one, so damage is at most one point per turn. With the
    /// start value 0, no damage lands while the turn counter is 0 or below.
    /// </summary>
    int lastHurtTurn;  //Turn on which player last got hurt
  
    /// <summary>
    /// Unit steps up and right in cell coordinates; cellPosition - ey is the cell underfoot.
    /// </summary>
    Vector3Int ey = new Vector3Int(0, 1, 0);
    Vector3Int ex = new Vector3Int(1, 0, 0);

    //Setting a player animation
    void SetAnimation(string animation)
    {
        // Exactly one match is required. A missing or duplicated name leaves currentAnimation
        // null, which draws defaultSprite with a plain lerp; DoneWithTurn reads
        // currentAnimation.name, so idle must resolve. Timing is not reset here, which is why
        // callers follow with UpdatePlayerLocation.
        var found = animations.Where(a => a.name == animation);
        if(found.Count() != 1)
        {
            currentAnimation = null;
            Debug.Log("animation " + animation + " not found");
            return;
        }
        currentAnimation = found.First();
    }

    void SetAnimationFrame()
    {
        // s is the fraction of the move elapsed: 0.2 s into a 0.5 s move gives 0.4. Past ANIM_TIME
        // it clamps to 1, so the body rests at playerdestination.
        float s = (Time.time - animationStart) / ANIM_TIME;
        s = Mathf.Min(s, 1);
        if(currentAnimation == null)
        {
            mySprite.sprite = defaultSprite;
            transform.position = Vector3.Lerp(oldpos, playerdestination, s);
        }
        else
        {
            // frames must hold at least one entry. The first frame is the fallback, and with frame
            // times 0, 0.3 and 0.7 at s = 0.5 the 0.3 frame is picked.
            var chosenFrame = currentAnimation.frames.First();
            foreach(var frame in currentAnimation.frames)
            {
                if(frame.time <= s)
                {
                    chosenFrame = frame;
                }
            }
            mySprite.sprite = chosenFrame.sprite;
            if(currentAnimation.lerp)
            {
                transform.position = Vector3.Lerp(oldpos, playerdestination, s); //lerp position and frame equally
            }
            else
            {
                // With lerp off the body moves in steps: a frame with pos 0.5 holds it halfway
                // until the next frame starts.
                transform.position = Vector3.Lerp(oldpos, playerdestination, chosenFrame.pos); //lerp position at different times than frame
            }
        }
        // Only the sprite's transform is mirrored, so colliders and position on the root stay
        // unflipped.
        if(facingright)
        {
            mySprite.transform.localScale = new Vector3(1, 1, 1); //face forwards
        }
        else
        {
            mySprite.transform.localScale = new Vector3(-1, 1, 1); //face backwards
        }
    }


    void Awake()
    {
        // Awake runs before any Start, so other scripts can use thePlayer from their own Start.
        thePlayer = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // world.theWorld must be set by the time this Start runs.
        worldgrid = world.theWorld.myWorld; //get our tilemaps
        semisolid = world.theWorld.semisolid;
        invis = world.theWorld.invis;
        replay = string.Empty;

        // Centring on the cell makes every later lerp run between cell centres.
        cellPosition = worldgrid.WorldToCell(transform.position); //Snap to (0.5, 0.5) angle if possible
        transform.position = worldgrid.GetCellCenterWorld(cellPosition);
        // Setting oldpos equal to playerdestination keeps the body still until the first move.
        oldpos = playerdestination = transform.position; // set initial destination
        aud = GetComponent<AudioSource>();

        SetAnimation("idle");
    }

    public bool DoneWithTurn() {
        // This is set once the lerp is over and the queue is empty, even while the player is still
        // airborne or not idle.
        if(DoneWithMove() && queue.Length == 0) turnwrapup = true;

        // The turn also needs ground underfoot and the idle animation. A further NextMove with an
        // empty queue makes the player fall or settles it to idle.
        return DoneWithMove() && queue.Length == 0 && !CheckIfFree(cellPosition - ey) && currentAnimation.name == "idle";
    }

    public bool DoneWithMove()
    {
        // True once ANIM_TIME seconds have passed since UpdatePlayerLocation last ran.
        return animationStart + ANIM_TIME < Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        SetAnimationFrame();
    }

    public void Hurt() {
        if(world.theWorld.turn <= lastHurtTurn) return;
        lastHurtTurn = world.theWorld.turn;
        hp--;

        hurtfx.myHurtscreen.Aktivate();

        aud.clip = hit;
        aud.Play();
        
        // Die runs only on the hit that brings hp to exactly 0.
        if(hp == 0) Die();
    }

    public void Die() {
        hp = 0;
        // With the queue cleared, getNextInQueue finds no more commands.
        queue = string.Empty;

        Losemenu.SetActive(true);
    }

    //Method letting us know if the grid tile is free
    public bool CheckIfFree(Vector3Int pos)
    {
        //Collecting the the tile from the layer(nontraversable tile)
        TileBase therow = worldgrid.GetTile(pos);

        // Semisolid counts as occupied here, so the player can stand on it; CheckIfPassable leaves
        // it out.
        TileBase semisolidrow = semisolid.GetTile(pos);

        TileBase invisrow = invis.GetTile(pos);

        //If there was a tile, it means the tile is solid
        return (therow == null && semisolidrow == null && invisrow == null);
    }

    //Method letting us know if the grid tile is passable
    public bool CheckIfPassable(Vector3Int pos)
    {
        //Collecting the the tile from the layer(nontraversable tile)
        TileBase therow = worldgrid.GetTile(pos);

        TileBase invisrow = invis.GetTile(pos);

        //If there was no tile on either layer, the tile is passable
        return (therow == null && invisrow == null);
    }

    //Method updates player position
    void UpdatePlayerLocation()
    {
        // The start point is the drawn position, which may be mid-lerp, so the body never snaps
        // back.
        oldpos = transform.position; //Previous player position
        playerdestination = worldgrid.GetCellCenterWorld(cellPosition); //New player position
        // This restarts both the lerp and frame timing and makes DoneWithMove false for ANIM_TIME.
        animationStart = Time.time; //Setup lerp of animations
    }

    char getNextInQueue()
    {
        // Each 'E' is skipped and logged. For example, queue "EEM" records two skipped entries,
        // returns 'M' and leaves "", while an empty or all-'E' queue returns '\0'.
        char nextmove = '\0';
        while(queue.Length > 0)
        {
            nextmove = queue[0];
            queue = queue.Remove(0, 1);
            if(nextmove == 'E') //dummy cards for the sequence creator, ignoring them
            {
                cardSuccess.Add(CardSuccess.skipped);
            }
            else
            {
                return nextmove;
            }
        }
        return '\0';
    }

    //Lets us know what our next block of code to execute is, and carries it out
    public void NextMove()
    {
        char nextmove = getNextInQueue();
        if (nextmove != '\0') //theres a move to perform!
        {
            if (!CheckIfFree(cellPosition - ey))
            {
                // Success is recorded before the switch so that move methods can overwrite it. A
                // character with no case stays success and does nothing.
                cardSuccess.Add(CardSuccess.success);
                //On the ground (there's no space underneath)
                switch (nextmove)
                {
                    case 'M':   //move
                        Move();
                        break;
                    case 'R':   //run
                        Run();
                        break;
                    case '_':   //drop down
                        Drop();
                        break;
                    case 'T':      //turn
                        TurnAround();
                        break;
                    case 'J':    //jump
                        Jump();
                        break;
                    // On the ground '2' is recorded as failure and only applies gravity; in the
                    // air it calls Jump.
                    case '2':
                        cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
                        DoGravity();
                        break;
                    case 'W':      //wait
                        Wait();
                        break;
                    case 'D':      //Dash
                        Dash();
                        break;
                    case 'P':   //Port Upwards
                        PortUp();
                        break;
                    case 'O':    //Portals
                        // A grounded 'O' alternates: it places a portal first, then teleports back
                        // to it.
                        if (placedPortal == null) // if the player doesnt have a portal placed, then place one
                            SetPortal();
                        else // if the player already has one placed, then use it
                            UsePortal();
                        break;
                }
            }
            else
            {
                cardSuccess.Add(CardSuccess.success);
                //In the air (there's space underneath)
                switch (nextmove)
                {
                    // Move, run and jump cannot start in mid-air; each fails and the player falls
                    // instead.
                    case 'M':   //Move
                    case 'R':   //Run
                    case 'J':   //Jump
                        cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
                        DoGravity();
                        break;
                    case '_':   //drop down
                        Drop();
                        break;
                    case 'T':      //turn
                        TurnAround();
                        DoGravity();
                        break;
                    case '2':      //jump
                        Jump();
                        break;
                    case 'W':      //wait
                        DoGravity();
                        break;
                    case 'D':      //Dash
                        Dash();
                        break;
                    case 'P':   //Port Upwards
                        PortUp();
                        break;
                    case 'O':    //Portals
                        // A portal cannot be placed while airborne, though an existing one can
                        // still be used.
                        if(placedPortal == null) { // if the player doesnt have a portal placed, then place one
                            cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
                            DoGravity();
                        }
                        else // if the player already has one placed, then use it
                            UsePortal();
                        break;
                }
            }
        }
        else
        {
            // nothing left to do, idle or fall
            if(CheckIfFree(cellPosition - ey))
            {
                // With the queue empty, NextMove keeps pulling the player down until it lands.
                DoGravity();
            }
            else
            {
                SetAnimation("idle");
            }
        }
    }

    /// <summary>
    /// A single step forward. A blocked step still restarts the timer, so a failed card takes a
    /// full ANIM_TIME too.
    /// </summary>
    public void Move()
    {
        Vector3Int newCell;
        if(facingright)
        {
            newCell = cellPosition + ex;
        }
        else
        {
            newCell = cellPosition - ex;
        }
        if(CheckIfPassable(newCell))
        {
            cellPosition = newCell;

            SetAnimation("walk");
        }
        else
        {
            cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
            SetAnimation("idle");
        }
        UpdatePlayerLocation();
    }

    /// <summary>
    /// The first cell must be passable but the second is optional. With a wall two cells ahead the
    /// player moves one cell and the card still counts as success.
    /// </summary>
    public void Run()
    {
        Vector3Int newCell;
        if(facingright)
        {
            newCell = cellPosition + ex;
        }
        else
        {
            newCell = cellPosition - ex;
        }
        if(CheckIfPassable(newCell))
        {
            cellPosition = newCell;

            if(facingright)
            {
                newCell = cellPosition + ex;
            }
            else
            {
                newCell = cellPosition - ex;
            }
            if(CheckIfPassable(newCell))
            {
                cellPosition = newCell;
            }

            SetAnimation("run");
        }
        else
        {
            cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
            SetAnimation("idle");
        }
        UpdatePlayerLocation();
    }

    /// <summary>
    /// When something is underfoot and the cell two below is passable, the player moves straight
    /// there, past the tile in between. An airborne drop just falls, and otherwise the card fails.
    /// </summary>
    public void Drop()
    {
        if(!CheckIfFree(cellPosition - ey) && CheckIfPassable(cellPosition - ey - ey))
        {
            cellPosition -= ey + ey;
        
            SetAnimation("fall");
            
            UpdatePlayerLocation();
        }
        else if(CheckIfFree(cellPosition - ey))
        {
            DoGravity();
        }
        else
        {
            cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
            SetAnimation("idle");
            UpdatePlayerLocation();
        }
    }

    public void Wait() {
        SetAnimation("idle");
        UpdatePlayerLocation();
    }

    /// <summary>
    /// Turning also restarts the timer, so it takes a full move's time.
    /// </summary>
    public void TurnAround()
    {
        facingright = !facingright;
        SetAnimation("idle");
        UpdatePlayerLocation();
    }

    /// <summary>
    /// The cell directly above must be passable. The jump then rises up to two cells and moves one
    /// cell sideways if free. Facing right at (3,1) with open space gives (4,3); with a ceiling two
    /// cells up it gives (4,2).
    /// </summary>
    public void Jump()
    {
        Vector3Int direction;
        if(facingright)
        {
            direction = ex;
        }
        else
        {
            direction = new Vector3Int(-1, 0, 0);
        }
        if(CheckIfPassable(cellPosition + ey))
        {
            cellPosition.y += 1;
            if(CheckIfPassable(cellPosition + ey))
            {
                cellPosition += ey;
            }
            if(CheckIfPassable(cellPosition + direction))
            {
                cellPosition += direction;
            }

            SetAnimation("jump");

            UpdatePlayerLocation();

            aud.clip = jump;
            aud.Play();
        }
        else
        {
            cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
            SetAnimation("idle");
            UpdatePlayerLocation();
        }
    }

    /// <summary>
    /// Only the cell two ahead is tested, so a dash passes over a one-tile obstacle between. On
    /// failure the player falls rather than idling.
    /// </summary>
    public void Dash()
    {
        Vector3Int newCell;
        if(facingright)
        {
            newCell = cellPosition + ex + ex;
        }
        else
        {
            newCell = cellPosition - ex - ex;
        }

        if(CheckIfPassable(newCell))
        {
            cellPosition = newCell;
            lastHurtTurn = world.theWorld.turn; //Prevent player from getting hurt after using Dash

            SetAnimation("dash");

            UpdatePlayerLocation();
        }
        else
        {
            cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
            DoGravity();
        }
    }

    public void PortUp()
    {
        Vector3Int newCell = cellPosition + ey;

        int state = 0;
        int found = 0;

        // Scans upward from the cell above, counting occupied cells in state and free cells in
        // found. It stops at the first free cell after exactly one occupied run. For example,
        // free, free, solid, free lands four cells up, while two stacked occupied cells or more
        // than 20 free cells fail.
        while(true) {
            if(CheckIfFree(newCell)) {
                found++;
                if(found > 20) {
                    //Error
                    cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
                    return;
                }
                if(state > 0) {
                    break;
                }
            }
            else {
                state++;
                if(state > 1) {
                    //Error
                    cardSuccess[cardSuccess.Count - 1] = CardSuccess.failure;
                    return;
                }
            }
            newCell.y++;
        }

        // Failures return before this point without calling UpdatePlayerLocation, so the position
        // and timer stay unchanged.
        cellPosition = newCell;

        SetAnimation("port");

        UpdatePlayerLocation();
    }

    /// <summary>
    /// The portal goes at the body's current world position.
    /// </summary>
    public void SetPortal() {
        placedPortal = Instantiate(portalPrefab);
        placedPortal.transform.position = transform.position;

        SetAnimation("idle");
        UpdatePlayerLocation();
    }

    public void UsePortal() {
        if (placedPortal == null) {
            Debug.LogError("Something went wrong...");
            return;
        }

        //using the portal at the 'placedPortal' position
        transform.position = placedPortal.transform.position;

        // transform.position already sits on the portal, so the following lerp starts from there
        // and ends at that cell's centre.
        Destroy(placedPortal);

        cellPosition = world.theWorld.myWorld.WorldToCell(transform.position); //Snap to (0.5, 0.5) angle if possible

        SetAnimation("port");

        UpdatePlayerLocation();
    }

    /// <summary>
    /// Each step only moves cellPosition. transform.position is unchanged inside the loop, so the
    /// whole drop is one lerp from the start point to the final cell. At most four cells fall per
    /// call: with six free cells below, four drop now and two on a later call.
    /// </summary>
    public void DoGravity()
    {
        int newCells = 0;

        // fake "fall" just so that you stop "running" in the air
        if(!CheckIfFree(cellPosition - ey))
        {
            SetAnimation("idle");
            UpdatePlayerLocation();
        }

        // normal "fall"
        while(CheckIfFree(cellPosition - ey) && newCells < 4)
        {
            cellPosition -= ey;
            
            newCells += 1;

            SetAnimation("fall");

            UpdatePlayerLocation();
        }
    }

    /// <summary>
    /// This replaces any pending queue rather than appending to it. Clearing cardSuccess keeps its
    /// entries matched to this batch of commands.
    /// </summary>
    public void Execute(string commands) //all the way when hitting "Go"
    {
        queue = commands;
        replay += commands;
        cardSuccess.Clear();
    }
}
