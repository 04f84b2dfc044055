/*
 * Builds each scene's objects in code and registers one builder per build index. The layout is 0
 * Menu, 1 and 2 tutorials, 3 to 14 alternating Story and Level for six levels, and 15 Credits;
 * Engine.Load runs the matching builder. Level turns a text map into tilemap tiles, records the
 * cell centres of every other character in Parts.marks, and places each actor at the first mark of
 * its letter. It then builds one canvas holding the HUD, timeline, inventory, draft screen and
 * win, lose and tooltip menus, and links their fields to each other. It returns the Parts handles,
 * which the tutorial builders extend. Sprites are cached by name, so the same name always yields
 * the same Sprite instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects that each scene holds, by build index. Sprites and clips are blank
/// placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The inventory cards are created in this order and named after these kinds, so a path such as
    /// "Canvas/Ingame/Inventory/jump" reaches a card.
    /// </summary>
    public static readonly string[] Kinds = { "wait", "move", "run", "turn", "jump", "drop", "mjump", "dash", "portup", "portal" };
    /// <summary>
    /// Each kind here must match the deckbuilder fields "_&lt;kind&gt;cardsowned" and
    /// "_&lt;kind&gt;cardcost", because Level sets them by name through reflection. Tutorial1 also
    /// hands out two cards of each of these kinds.
    /// </summary>
    static readonly string[] Limited = { "run", "dash", "mjump", "portal", "portup" };
    /// <summary>
    /// Entry n names Level n + 1 and appears as that level's hover text in the menu.
    /// </summary>
    static readonly string[] LevelNames = { "Meadow", "Ridge", "Caves", "Cliffs", "Tower", "Summit" };

    /// <summary>'#' wall, '=' semisolid, 'i' invisible wall, 'f' foes only; P player, E walker, S spike, * pickup, K killzone, ? secret, m its mask, G goal.</summary>
    public static readonly string[] LevelMap =
    {
        "######################",
        "#....................#",
        "#..............f.....#",
        "#................mm..#",
        "#........===...S.....#",
        "#P.*..E...#......?.G.#",
        "#####.################",
        "#####K################",
    };

    /// <summary>Digits are the tutorial's checkpoints.</summary>
    public static readonly string[] TutorialMap =
    {
        "##########################",
        "#........................#",
        "#........................#",
        "#........................#",
        "#P...E....#.*.1..2.3.4.5G#",
        "######################.###",
        "######################K###",
    };

    /// <summary>
    /// The cache is static, so it survives scene loads and is shared by every builder.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Returns the cached sprite for a name or creates and stores it. Blank("move") on the run
    /// button and in Tutorial1 are therefore the same object.
    /// </summary>
    public static Sprite Blank(string name) => sprites.TryGetValue(name, out var s) ? s : sprites[name] = new Sprite { name = name };
    static AudioClip Clip(float length = 0.5f) => new AudioClip { name = "blank", length = length };

    public static void Register()
    {
        // Indices 1 and 2 are fixed here, and the loop fills 3 to 14.
        Engine.AddScene(0, "Menu", Menu);
        Engine.AddScene(1, "Tutorial1", Tutorial1);
        Engine.AddScene(2, "Tutorial2", Tutorial2);
        for (int i = 0; i < 6; i++)
        {
            // The loop variable is copied because the lambdas run later. Captured directly, they
            // would all see i = 6 and index past the end of LevelNames.
            int n = i;
            // Each level gets two slots. For example, i = 2 gives index 7 "Story3" and index 8
            // "Level3" on "Caves" with 6 + 2 = 8 draft points and a par of 20 + 4 = 24.
            Engine.AddScene(3 + 2 * i, "Story" + (i + 1), () => Story(n));
            Engine.AddScene(4 + 2 * i, "Level" + (i + 1), () => Level(LevelNames[n], 6 + n, 20 + 2 * n, LevelMap, true));
        }
        Engine.AddScene(15, "Credits", Credits);
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent);
            // SetParent keeps the world position, so without this line a new child would stay at
            // the origin instead of on its parent.
            g.transform.position = parent.position;
        }
        return g;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float w = 0, float h = 0)
    {
        // The RectTransform is requested at creation so the cast to RectTransform for sizeDelta
        // below succeeds. The x and y are absolute screen positions, not offsets from the parent.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent);
        g.transform.position = new Vector3(x, y, 0);
        ((RectTransform)g.transform).sizeDelta = new Vector2(w, h);
        return g;
    }

    static Image Img(string name, Transform parent, float x, float y, float w, float h, Sprite sprite = null, bool target = true)
    {
        var i = Ui(name, parent, x, y, w, h).AddComponent<Image>();
        i.sprite = sprite;
        // Pass target false for images drawn over other controls, such as the hurt flash and the X
        // marks, so they do not take raycasts.
        i.raycastTarget = target;
        return i;
    }

    static TextMeshProUGUI Text(string name, Transform parent, float x, float y, string text = "", bool target = true)
    {
        // Every text gets the same 60 by 14 rect.
        var t = Ui(name, parent, x, y, 60, 14).AddComponent<TextMeshProUGUI>();
        t.text = text;
        t.raycastTarget = target;
        return t;
    }

    static Button Btn(string name, Transform parent, float x, float y, Action click)
    {
        // A button is an 80 by 30 rect with an Image and a child "label" text showing the button's
        // own name at the same point.
        var g = Ui(name, parent, x, y, 80, 30);
        g.AddComponent<Image>();
        var b = g.AddComponent<Button>();
        b.onClick.AddListener(click);
        Text("label", g.transform, x, y, name);
        return b;
    }

    static T Hidden<T>(T c) where T : Component
    {
        // Deactivates the object and returns the same component, so creation and hiding can be
        // chained in one expression.
        c.gameObject.SetActive(false);
        return c;
    }

    static Transform Canvas()
    {
        // The canvas is a root rect centred at 400,300 covering 800 by 600, the frame in which all
        // UI coordinates here are given.
        var c = Ui("Canvas", null, 400, 300, 800, 600);
        c.AddComponent<Canvas>();
        return c.transform;
    }

    /// <summary>
    /// Each line becomes one Speech with its own blank half-second clip.
    /// </summary>
    static TutorialDialog.Speech[] Say(params string[] lines) => lines.Select(l => new TutorialDialog.Speech { text = l, clips = new[] { Clip() } }).ToArray();

    public class Parts
    {
        public Transform canvas;
        public InvDragHandler inventory;
        public TimelineDragDropHandler timeline;
        public RunButton run;
        public GameObject losemenu;
        /// <summary>
        /// Maps each non-tile map character to the world centres of its cells, in the order the map
        /// is read: top row first, left to right.
        /// </summary>
        public readonly Dictionary<char, List<Vector3>> marks = new Dictionary<char, List<Vector3>>();
    }

    static TutorialDialog Dialog(string name, Parts parts, float y)
    {
        var d = Ui(name, parts.canvas, 400, y, 600, 60).AddComponent<TutorialDialog>();
        d.sentencelocation = Text("sentence", d.transform, 400, y);
        d.ContinueTxt = Text("continue", d.transform, 650, y - 20, "space: continue").gameObject;
        d.audioSource = d.gameObject.AddComponent<AudioSource>();
        // Reads parts.run, so Level must have set it before a tutorial builds its dialog; Level
        // does so.
        d.runBtn = parts.run;
        // Dialogs start hidden.
        return Hidden(d);
    }

    /// <summary>A level: world and tilemaps from the map, player, actors, HUD, draft screen, in-game menu, win and lose menus.</summary>
    public static Parts Level(string levelname, int points, int par, string[] map, bool draft)
    {
        var parts = new Parts();
        Obj("globalsettings").AddComponent<globalsettings>();
        Obj("retry").AddComponent<retry>();
        Obj("TurnMaster").AddComponent<TurnMaster>();

        // The world holds four tile layers and a grid overlay as children, all starting at the
        // world's position.
        var w = Obj("World").AddComponent<world>();
        w.Levelname = levelname;
        w.draftpoints = points;
        w.expectedTurns = par;
        w.pickupimg = Blank("star");
        w.myWorld = Obj("myWorld", w.transform).AddComponent<Tilemap>();
        w.semisolid = Obj("semisolid", w.transform).AddComponent<Tilemap>();
        w.invis = Obj("invis", w.transform).AddComponent<Tilemap>();
        w.foesonly = Obj("foesonly", w.transform).AddComponent<Tilemap>();
        var overlay = Obj("GridOverlay", w.transform);
        overlay.AddComponent<Tilemap>();
        overlay.AddComponent<FillGrid>().gridTile = new TileBase { name = "grid" };
        // The grid overlay starts hidden. This matches the grid button's X mark, which starts
        // shown.
        w.grid = Hidden(overlay.transform).gameObject;

        var tile = new TileBase { name = "tile" };
        for (int r = 0; r < map.Length; r++)
            for (int x = 0; x < map[r].Length; x++)
            {
                // Flips rows so that map row 0 is the top. In the eight-row LevelMap, the 'P' row
                // (index 5) becomes y = 2, so the player's cell is (1,2).
                var cell = new Vector3Int(x, map.Length - 1 - r, 0);
                // Characters that name a tile layer become tiles. Every other character except '.'
                // is kept as a mark.
                var layer = map[r][x] switch { '#' => w.myWorld, '=' => w.semisolid, 'i' => w.invis, 'f' => w.foesonly, _ => null };
                if (layer != null) layer.SetTile(cell, tile);
                else if (map[r][x] != '.')
                {
                    // Marks are kept in reading order, so marks[c][0] is the topmost, then
                    // leftmost, occurrence.
                    if (!parts.marks.ContainsKey(map[r][x])) parts.marks[map[r][x]] = new List<Vector3>();
                    parts.marks[map[r][x]].Add(w.myWorld.GetCellCenterWorld(cell));
                }
            }
        // Uses only the first mark of a letter. A letter absent from the map throws
        // KeyNotFoundException, so every map needs P, * and G, which are placed unconditionally,
        // while E, S, K and ? are optional.
        GameObject Place(char mark, string name, string sprite, string tag = "Untagged")
        {
            var g = Obj(name);
            g.tag = tag;
            g.transform.position = parts.marks[mark][0];
            // Every placed object gets a Collider2D so that it takes part in trigger overlaps.
            g.AddComponent<Collider2D>();
            if (sprite != null) g.AddComponent<SpriteRenderer>().sprite = Blank(sprite);
            return g;
        }

        var pl = Place('P', "Player", null, "Player");
        var p = pl.AddComponent<player>();
        pl.AddComponent<AudioSource>();
        p.mySprite = Obj("sprite", pl.transform).AddComponent<SpriteRenderer>();
        p.defaultSprite = Blank("luna");
        // Each animation has a single frame with a sprite named "luna-" plus the animation name.
        foreach (var a in new[] { "idle", "walk", "run", "jump", "fall", "dash", "port" })
            p.animations.Add(new player.JaggeredAnimation { name = a, frames = new[] { new player.AnimFrame { sprite = Blank("luna-" + a) } } });
        p.hit = Clip();
        p.jump = Clip();
        // The portal is taken out of the scene as a template. The components added to it below
        // belong to the template, not to a live object.
        p.portalPrefab = Engine.Prefab(Obj("portal"));
        p.portalPrefab.AddComponent<Animator>();
        p.portalPrefab.AddComponent<portalcontroll>();
        p.portalPrefab.AddComponent<SpriteRenderer>().sprite = Blank("portal");

        if (parts.marks.ContainsKey('E'))
        {
            var e = Place('E', "Card", "card", "Actor");
            e.AddComponent<EnemyCard>();
            e.AddComponent<Animator>();
        }
        if (parts.marks.ContainsKey('S'))
        {
            var s = Place('S', "Spike", "bird", "Actor");
            s.AddComponent<MovingSpike>();
            s.AddComponent<Animator>();
        }
        var pu = Place('*', "Pickup", "star");
        pu.AddComponent<AudioSource>().clip = Clip();
        pu.AddComponent<pickup>();
        if (parts.marks.ContainsKey('K')) Place('K', "Killzone", null).AddComponent<killzone>();
        if (parts.marks.ContainsKey('?'))
        {
            var secret = Place('?', "Secret", null).AddComponent<showsecret>();
            secret.aud = secret.gameObject.AddComponent<AudioSource>();
            secret.myMask = Obj("Mask");
            // A '?' mark requires at least one 'm' mark, since marks['m'] is read without a check.
            foreach (var m in parts.marks['m'])
            {
                var mask = Obj("mask", secret.myMask.transform);
                mask.transform.position = m;
                mask.AddComponent<SpriteRenderer>().sprite = Blank("mask");
            }
        }
        var goal = Place('G', "Goal", "goal").AddComponent<lvlcomplete>();

        var c = parts.canvas = Canvas();
        var hud = Ui("HUD", c, 400, 300).transform;
        Text("turn", hud, 60, 580).gameObject.AddComponent<TurnDisplay>();
        var hearts = Ui("hearts", hud, 170, 580);
        hearts.AddComponent<HeartDisplay>();
        // Five heart images side by side, at x = 130 to 210.
        for (int i = 0; i < 5; i++) Img("heart", hearts.transform, 130 + 20 * i, 580, 16, 16, Blank("heart"));
        Img("pickupimg", hud, 240, 580, 20, 20).gameObject.AddComponent<imgfetcher>();
        Text("points", hud, 280, 580).gameObject.AddComponent<PointDisplay>();
        var info = Ui("info", hud, 420, 580).AddComponent<infoboxcontroller>();
        info.Lvlname = Text("name", info.transform, 400, 580);
        info.Draftpoints = Text("draftpoints", info.transform, 400, 565);
        info.LvlPar = Text("par", info.transform, 400, 550);
        // A full-screen image that starts disabled and takes no raycasts.
        Img("hurt", hud, 400, 300, 800, 600, null, false).gameObject.AddComponent<hurtfx>().GetComponent<Image>().enabled = false;
        var options = Ui("options", hud, 700, 580).AddComponent<mute>();
        // Puts a small X image as a child on the button at the button's position, with the given
        // starting visibility.
        GameObject X(Button b, bool shown)
        {
            var x = Img("X", b.transform, b.transform.position.x, b.transform.position.y, 10, 10, Blank("X"), false).gameObject;
            x.SetActive(shown);
            return x;
        }
        // Initially the sound X is hidden, the grid X is shown, and the tips X is hidden.
        options.X_sound = X(Btn("sound", options.transform, 620, 580, options.Un_mute), false);
        options.X_grit = X(Btn("grid", options.transform, 700, 580, options.De_activateGrit), true);
        options.X_ttt = X(Btn("tips", options.transform, 780, 580, options.De_activateTooltip), false);

        var ingame = Ui("Ingame", c, 400, 300);
        var tl = parts.timeline = Ui("Timeline", ingame.transform, 400, 200, 780, 70).AddComponent<TimelineDragDropHandler>();
        tl.empty = Blank("empty");
        // Eight slots at x = 57 + 98 * i, i.e. 57 to 743. They are all named "empty", so a path
        // must pick one by index, as in "Canvas/Ingame/Timeline/3".
        for (int i = 0; i < 8; i++)
        {
            float x = 57 + 98 * i;
            var slot = Img("empty", tl.transform, x, 200, 80, 60, tl.empty);
            slot.gameObject.AddComponent<Outline>();
            var score = slot.gameObject.AddComponent<ScoreUpdateDisplay>();
            score.box = Img("box", slot.transform, x, 245, 40, 20, null, false).gameObject;
            score.text = Text("text", score.box.transform, x, 245, "0", false);
            // The bar under each slot's score box starts hidden.
            score.bar = Hidden(Img("bar", slot.transform, x, 245, 40, 4, null, false)).gameObject;
        }
        var inv = parts.inventory = Ui("Inventory", ingame.transform, 400, 80, 780, 60).AddComponent<InvDragHandler>();
        for (int i = 0; i < Kinds.Length; i++)
        {
            // Card i sits at x = 50 + 78 * i, so the tenth card, "portal", is at 752.
            var card = Img(Kinds[i], inv.transform, 50 + 78 * i, 80, 70, 50, Blank(Kinds[i]));
            Text("count", card.transform, 50 + 78 * i, 62);
        }
        // The inventory and the timeline refer to each other.
        inv.timeline = tl;
        tl.inventory = inv;
        inv.cover = Hidden(Img("cover", ingame.transform, 400, 80, 780, 60)).gameObject;
        // The variable is declared before the button so the click lambda can capture it. The
        // RunButton only exists after the button has been created.
        RunButton run = null;
        var runButton = Btn("Run", ingame.transform, 400, 300, () => run.OnClick());
        run = parts.run = runButton.gameObject.AddComponent<RunButton>();
        run.timeline = tl.transform;
        (run.wait, run.move, run.run, run.turnAround, run.jump) = (Blank("wait"), Blank("move"), Blank("run"), Blank("turn"), Blank("jump"));
        (run.drop, run.doubleJump, run.dash, run.portUp, run.portal) = (Blank("drop"), Blank("mjump"), Blank("dash"), Blank("portup"), Blank("portal"));

        if (draft)
        {
            var d = Ui("Draft", c, 400, 300).AddComponent<deckbuilder>();
            d.draftInventory = Ui("draftInventory", d.transform, 400, 330, 700, 160);
            for (int i = 0; i < Limited.Length; i++)
            {
                float x = 120 + 140 * i;
                var slot = Img(Limited[i], d.draftInventory.transform, x, 330, 120, 140, Blank(Limited[i]));
                // Reflection fills "_run" + "cardsowned" and the like. GetField returns null for a
                // missing public field, and SetValue on null then throws, so the names must stay
                // in step with deckbuilder.
                typeof(deckbuilder).GetField("_" + Limited[i] + "cardsowned").SetValue(d, Text("owned", slot.transform, x, 280, "0"));
                typeof(deckbuilder).GetField("_" + Limited[i] + "cardcost").SetValue(d, Text("cost", slot.transform, x, 380));
            }
            d.draftpointdisplay = Text("points", d.transform, 400, 450);
            Btn("Start", d.transform, 400, 150, d.StartGameMode);
            d.gameinventory = inv;
            d.IngameMenu = ingame;
            // With a draft, the in-game UI stays hidden; deckbuilder holds it as IngameMenu.
            ingame.SetActive(false);
        }

        var wm = Ui("Winmenu", c, 400, 300).AddComponent<winmenu>();
        wm.par = Text("par", wm.transform, 250, 450);
        wm.pickups = Text("pickups", wm.transform, 250, 430);
        wm.hp = Text("hp", wm.transform, 250, 410);
        wm.cardscore = Text("cardscore", wm.transform, 250, 390);
        wm.total = Text("total", wm.transform, 250, 370);
        wm.highscores = Text("highscores", wm.transform, 550, 420);
        wm.username = Ui("name", wm.transform, 400, 250, 160, 24).AddComponent<TMP_InputField>();
        wm.submitBtn = Btn("Submit", wm.transform, 350, 200, wm.SubmitScore);
        Btn("Next", wm.transform, 500, 200, wm.LoadNextlvl);
        wm.timeline = tl;
        // The win menu starts hidden and is reached only through the goal's WinDisplay.
        goal.WinDisplay = Hidden(wm).gameObject;

        var lose = Ui("Losemenu", c, 400, 300).AddComponent<restartlvl>();
        Btn("Retry", lose.transform, 350, 300, lose.restart);
        Btn("Menu", lose.transform, 450, 300, lose.quittomenu);
        // The player and the returned Parts share the same hidden lose menu.
        p.Losemenu = parts.losemenu = Hidden(lose).gameObject;

        var tip = Ui("tooltip", c, 400, 300).AddComponent<tooltip>();
        tip.globalenabled = true;
        tip.Window = Img("window", tip.transform, 400, 300, 200, 30, null, false).gameObject;
        tip.content = Text("content", tip.Window.transform, 400, 300, "Lay cards on the timeline, then Run.", false);
        // The pivot is a separate child of the canvas at the bottom edge, not part of the tooltip.
        tip.pivot = Ui("pivot", c, 400, 0).transform;
        return parts;
    }

    static void Menu()
    {
        Obj("globalsettings").AddComponent<globalsettings>();
        var quit = Obj("quit").AddComponent<quitgame>();
        var c = Canvas();
        var l = Ui("Menu", c, 400, 300).AddComponent<loadspeclvl>();
        l.mainmenu = Ui("Main", l.transform, 400, 300);
        Btn("Play", l.mainmenu.transform, 400, 350, l.startselectmenu);
        Btn("Credits", l.mainmenu.transform, 400, 300, l.loadlvlcredits);
        Btn("Quit", l.mainmenu.transform, 400, 250, quit.Quit);
        l.Selectmenu = Ui("Select", l.transform, 400, 300);
        Btn("Tutorial", l.Selectmenu.transform, 400, 450, l.loadtut);
        var display = Text("levelname", l.Selectmenu.transform, 400, 150);
        // The order matches LevelNames, so button i loads level i + 1 and shows LevelNames[i] on
        // hover.
        var loads = new Action[] { l.loadlvl1, l.loadlvl2, l.loadlvl3, l.loadlvl4, l.loadlvl5, l.loadlvl6 };
        for (int i = 0; i < 6; i++)
        {
            // Six level buttons at x = 100 + 120 * i, from 100 to 700.
            var h = Btn("Level" + (i + 1), l.Selectmenu.transform, 100 + 120 * i, 350, loads[i]).gameObject.AddComponent<hovertext>();
            h.display = display;
            h.Levelname = LevelNames[i];
        }
        Btn("Back", l.Selectmenu.transform, 400, 250, l.endselectmenu);
        // The main menu shows first, and the select menu is hidden until Play.
        l.Selectmenu.SetActive(false);
    }

    static void Tutorial1()
    {
        // No draft, so the in-game UI is visible from the start. The level has 0 draft points and
        // a par of 30.
        var parts = Level("Tutorial", 0, 30, TutorialMap, false);
        // Concatenating the list with itself calls increaseCount twice per limited kind, giving
        // two of each card.
        foreach (var kind in Limited.Concat(Limited)) parts.inventory.increaseCount(kind);
        // global:: is needed because inside Scenes the bare name Tutorial1 would resolve to the
        // builder method, not to the component class.
        var t = Obj("Tutorial").AddComponent<global::Tutorial1>();
        t.inventory = parts.inventory.transform;
        t.timeline = parts.timeline.transform;
        t.executeBtn = parts.run.GetComponent<Button>();
        (t.walk, t.jump, t.doubleJump, t.dash, t.portal, t.portUp) = (Blank("move"), Blank("jump"), Blank("mjump"), Blank("dash"), Blank("portal"), Blank("portup"));
        t.basicSprites = new[] { Blank("wait"), Blank("turn"), Blank("drop") };
        t.dialog = Dialog("Dialog", parts, 500);
        t.losemenu = parts.losemenu;
        t.part1 = Say("Welcome! Lay eight move cards on the timeline.", "Then press Run.");
        t.part2 = Say("A wall. Lay a jump card and run it.");
        t.part3 = Say("Wait, turn and drop are yours now.", "Go and get the star.");
        t.part4 = Say("Double jump works only in the air, after a jump.");
        t.part5 = Say("Dash takes you two cells, over a block.");
        t.part6 = Say("The first portal card places a portal, the next takes you back to it.");
        t.part7 = Say("Port up takes you through a ceiling one block thick.");
        t.part8 = Say("Careful now: a fall here costs a life.");
        t.part9 = Say("Well done! Reach the goal.");
        t.help1 = Say("Click the move card to push it onto the timeline.");
        t.help2 = Say("Only a jump card in the first slot lets you run.");
        t.help3 = Say("Stuck? A failed card shows red; try another order.");
        t.helpDmg = Say("Ouch! You lost a heart.");
        t.helpDead = Say("You died. Back to the last safe spot.");
        t.helpFailedCard = Say("A red card failed: it scores -1 and crosses out the cards before it.");
        for (int i = 0; i < 5; i++)
        {
            var g = Obj("checkpoint" + (i + 1));
            // Checkpoint i stands on map digit '1' + i; for example, i = 2 uses '3'. Its index is
            // the entry it sets in the tutorial's trigger list.
            g.transform.position = parts.marks[(char)('1' + i)][0];
            g.AddComponent<Collider2D>();
            var cp = g.AddComponent<checkpoint>();
            cp.tutorial = t;
            cp.index = i;
        }
        // The tutorial's skip object is given gofurther = 3.
        Obj("skip").AddComponent<tutskip>().gofurther = 3;
    }

    static void Tutorial2()
    {
        // The second tutorial reuses the level map with a draft, 8 points and a par of 16.
        var parts = Level("Tutorial 2", 8, 16, LevelMap, true);
        var t = Obj("Tutorial").AddComponent<global::Tutorial2>();
        // Two dialogs, at y = 500 and y = 470.
        t.dialog = Dialog("Dialog", parts, 500);
        t.dialogIngame = Dialog("DialogIngame", parts, 470);
        t.speechStart = Say("Spend your draft points on cards, then press Start.");
        t.helpImpossible = Say("No way up? Jump, then double jump in the air.");
    }

    /// <summary>
    /// Entry n holds the two lines shown by Story(n), before level n + 1.
    /// </summary>
    static readonly string[][] Stories =
    {
        new[] { "The cards have scattered over the meadow.", "Then let us gather them." },
        new[] { "The ridge is steep.", "A double jump will do." },
        new[] { "It is dark in these caves.", "Stay on the safe floor." },
        new[] { "The cliffs drop into nothing.", "Dash over the gaps." },
        new[] { "The tower has no stairs.", "Port up through the floors." },
        new[] { "The summit, at last.", "One more climb." },
    };

    static void Story(int n)
    {
        var c = Canvas();
        var next = Obj("next").AddComponent<loadnexscene>();
        var d = Ui("Story", c, 400, 300).AddComponent<dialogmanager>();
        // Every story has two speakers, so every per-speaker array below has length 2.
        d.names = new[] { "Luna", "Card" };
        d.sentences = Stories[n];
        d.soundbites = new[] { Clip(1), Clip(1) };
        d.aud = d.gameObject.AddComponent<AudioSource>();
        d.namedisplay = new GameObject[2];
        d.namelocations = new TextMeshProUGUI[2];
        d.sentencelocations = new TextMeshProUGUI[2];
        for (int i = 0; i < 2; i++)
        {
            // Speaker rows at y = 400 and y = 300, each starting hidden.
            d.namedisplay[i] = Ui("speaker" + (i + 1), d.transform, 400, 400 - 100 * i);
            d.namelocations[i] = Text("name", d.namedisplay[i].transform, 200, 400 - 100 * i);
            d.sentencelocations[i] = Text("sentence", d.namedisplay[i].transform, 400, 400 - 100 * i);
            d.namedisplay[i].SetActive(false);
        }
        // The Continue button starts hidden and loads the next scene when clicked.
        d.ButtonContinue = Hidden(Btn("Continue", d.transform, 400, 150, next.LoadNextlvl)).gameObject;
        Obj("skip").AddComponent<tutskip>().gofurther = 1;
    }

    static void Credits()
    {
        var c = Canvas();
        var cr = Text("credits", c, 400, 300, "Thanks for playing!").gameObject.AddComponent<crawl>();
        // Runs for 4 seconds, and the fade starts after 3.
        cr.duration = 4;
        cr.durUntilfadestart = 3;
        cr.cover = Img("cover", c, 400, 300, 800, 600, null, false);
        // The cover starts as fully transparent black and does not take raycasts.
        cr.cover.color = new Color(0, 0, 0, 0);
        cr.aud = cr.gameObject.AddComponent<AudioSource>();
        // A 10-second blank clip, started during the scene build.
        cr.aud.clip = Clip(10);
        cr.aud.Play();
    }
}
