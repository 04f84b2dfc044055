/*
 * These xUnit tests drive scenes through Play's scripted actions such as click, drag and wait,
 * then check the timeline string, inventory and draft counts, actor cells, hit points and UI text.
 * Inventory tests cover where cards land on the timeline and return to the inventory. Draft tests
 * cover buying, selling back and retrying. Actor and object tests advance whole turns and compare
 * tilemap cells, hp and menus.
 */
using UnityEngine;
using Xunit;
using static Play;

public class InventoryTests
{
    /// <summary>
    /// Both are path prefixes: a card name or a slot index from 0 is appended, so Slot + "2"
    /// addresses the third timeline slot.
    /// </summary>
    const string Inv = "Canvas/Ingame/Inventory/", Slot = "Canvas/Ingame/Timeline/";

    [Fact]
    public void A_quick_click_pushes_the_card_after_the_last_filled_slot()
    {
        Level();
        // The drag leaves slots 0 and 1 empty, and the click puts jump at index 3, right after
        // move, instead of into the first empty slot.
        Do("drag " + Inv + "move " + Slot + "2", "click " + Inv + "jump");
        Assert.Equal("empty empty move jump empty empty empty empty", Timeline());
    }

    [Fact]
    public void A_card_dropped_on_a_slot_or_outside_goes_back_to_the_inventory()
    {
        Scene(4);
        // A run card is bought in the draft and then clicked onto the timeline, so runcards must
        // start at 0 before the drags.
        Do("click Canvas/Draft/draftInventory/run", "click Canvas/Draft/Start", "click " + Inv + "run");
        var inv = Get<InvDragHandler>("Canvas/Ingame/Inventory");
        Assert.Equal(0, inv.runcards);
        // Dropping move on slot 0 raises runcards to 1, which shows the run card that held that
        // slot coming back.
        Do("drag " + Inv + "move " + Slot + "0");
        Assert.Equal(1, inv.runcards);
        // A card dropped outside the timeline leaves the count unchanged at 1.
        Do("drag " + Inv + "run Canvas/HUD/turn");
        Assert.Equal(1, inv.runcards);
        // Dragging the slot's card out onto the HUD empties every slot.
        Do("drag " + Slot + "0 Canvas/HUD/turn");
        Assert.Equal("empty empty empty empty empty empty empty empty", Timeline());
    }

    [Fact]
    public void A_limited_card_at_zero_is_not_taken_and_the_cover_shows_during_a_turn()
    {
        Level();
        // Neither the click nor the drag places dash, so the timeline stays all empty.
        Do("click " + Inv + "dash", "drag " + Inv + "dash " + Slot + "0");
        Assert.Equal("empty empty empty empty empty empty empty empty", Timeline());
        Do("click " + Inv + "wait", "click Canvas/Ingame/Run");
        // The cover is checked right after Run and again after one second, once it is hidden.
        Assert.True(Obj("Canvas/Ingame/cover").activeSelf);
        Do("wait 1");
        Assert.False(Obj("Canvas/Ingame/cover").activeSelf);
    }
}

public class DraftTests
{
    [Fact]
    public void Cards_are_bought_within_the_points_sold_back_and_handed_to_the_inventory()
    {
        Scene(4);
        const string D = "Canvas/Draft/draftInventory/";
        // After these three buys, one point is left and dash shows 1 owned.
        Do("click " + D + "dash", "click " + D + "mjump", "click " + D + "dash");
        Assert.Equal("Draftpoints left: 1", Text("Canvas/Draft/points"));
        Assert.Equal("1", Text(D + "dash/owned"));
        // The right click sells dash back, so dash reaches the inventory with count 0 after Start.
        Do("rclick " + D + "dash", "click " + D + "portal", "click " + D + "run");
        Assert.Equal("Draftpoints left: 1", Text("Canvas/Draft/points"));
        Assert.Equal("2", Text(D + "portal/owned"));
        Do("click Canvas/Draft/Start");
        Assert.False(Obj("Canvas/Draft").activeSelf);
        Assert.Equal("2", Text("Canvas/Ingame/Inventory/portal/count"));
        Assert.Equal("1", Text("Canvas/Ingame/Inventory/run/count"));
        Assert.Equal("0", Text("Canvas/Ingame/Inventory/dash/count"));
        Assert.Equal("1", Text("Canvas/Ingame/Inventory/mjump/count"));
    }

    [Fact]
    public void Retry_reopens_the_draft_with_the_counts_and_points_it_started_with()
    {
        Scene(4);
        Do("click Canvas/Draft/draftInventory/mjump", "click Canvas/Draft/Start");
        // The player dies after the draft was closed, so Retry has to restore the draft state from
        // when Start was pressed.
        player.thePlayer.Die();
        Do("click Canvas/Losemenu/Retry");
        Assert.True(Obj("Canvas/Draft").activeSelf);
        Assert.Equal("1", Text("Canvas/Draft/draftInventory/mjump/owned"));
        Assert.Equal("Draftpoints left: 4", Text("Canvas/Draft/points"));
        // Retry also resets hp to the full 5.
        Assert.Equal(5, player.thePlayer.hp);
    }
}

public class ActorTests
{
    /// <summary>
    /// WorldToCell turns the card's world position into a whole tilemap cell, so assertions compare
    /// cells rather than float positions.
    /// </summary>
    static Vector3Int CardCell() => world.theWorld.myWorld.WorldToCell(Obj("Card").transform.position);

    [Fact]
    public void The_walker_turns_at_a_wall_and_at_a_ledge()
    {
        Level();
        // After four turns the walker is at (9,2) facing left, and after four more it is at (6,2)
        // facing right again.
        Turn("WWWW");
        Assert.Equal(Cell(9, 2), CardCell());
        Assert.False(Get<EnemyCard>("Card").movingRight);
        Turn("WWWW");
        Assert.Equal(Cell(6, 2), CardCell());
        Assert.True(Get<EnemyCard>("Card").movingRight);
    }

    [Fact]
    public void The_spike_bounces_off_a_foes_only_tile_and_the_floor()
    {
        Level();
        var ys = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 8; i++)
        {
            Turn("W");
            ys.Add(world.theWorld.myWorld.WorldToCell(Obj("Spike").transform.position).y);
        }
        // The spike holds each height for two turns, goes down from 4 to 2, then climbs back to 3.
        Assert.Equal(new[] { 4, 4, 3, 3, 2, 2, 3, 3 }, ys);
    }

    [Fact]
    public void Contact_hurts_once_a_turn_and_the_lose_menu_shows_at_zero()
    {
        var p = Level();
        Turn("W");
        // The components are disabled so that both hazards stay on the player's position during
        // the Step.
        Obj("Card").GetComponent<EnemyCard>().enabled = false;
        Obj("Spike").GetComponent<MovingSpike>().enabled = false;
        Obj("Card").transform.position = Obj("Spike").transform.position = p.transform.position;
        Engine.Step();
        // Touching both card and spike costs one heart in the turn, taking hp from 5 to 4.
        Assert.Equal(4, p.hp);
        p.hp = 1;
        Turn("W");
        // The card is moved off the player and then back on in a new turn, so its contact counts
        // again and takes the last heart.
        Obj("Card").transform.position = new Vector3(1, 1, 0);
        Engine.Step();
        Obj("Card").transform.position = p.transform.position;
        Engine.Step();
        Assert.Equal(0, p.hp);
        Assert.True(Obj("Canvas/Losemenu").activeSelf);
    }
}

public class ObjectTests
{
    [Fact]
    public void The_killzone_under_the_pit_loses_the_level()
    {
        var p = Level();
        Turn("MMMM");
        Assert.Equal(0, p.hp);
        Assert.True(Obj("Canvas/Losemenu").activeSelf);
    }

    [Fact]
    public void A_pickup_counts_once_and_the_secret_is_revealed()
    {
        var p = Level();
        // The pickup is reached over two Turn calls but is counted once.
        Turn("MMTM");
        Turn("TM");
        Assert.Equal(1, p.pickupscollected);
        Assert.Equal("1 x", Text("Canvas/HUD/points"));
        Assert.True(Obj("Mask").activeSelf);
        // The mask stays active until the player stands on cell (17,2).
        At(Cell(17, 2));
        Engine.Step();
        Assert.False(Obj("Mask").activeSelf);
    }

    [Fact]
    public void The_goal_shows_the_win_menu_with_its_totals()
    {
        var p = Level();
        Turn("MM");
        At(Cell(19, 2));
        Engine.Step();
        Assert.True(Obj("Canvas/Winmenu").activeSelf);
        Assert.Equal("18", Text("Canvas/Winmenu/par"));
        Assert.Equal("1", Text("Canvas/Winmenu/pickups"));
        Assert.Equal("5/5", Text("Canvas/Winmenu/hp"));
        // With par 18, one pickup and 5 hp this is 576 + 256 + 2560 = 3392, plus cardPlayingScore.
        Assert.Equal((18 * 32 + 256 + 5 * 512 + p.cardPlayingScore).ToString(), Text("Canvas/Winmenu/total"));
    }

    [Fact]
    public void The_hud_shows_the_level_the_turn_and_the_hearts()
    {
        var p = Level();
        Assert.Equal("Name: Meadow", Text("Canvas/HUD/info/name"));
        Assert.Equal("Draftpoints: 6", Text("Canvas/HUD/info/draftpoints"));
        Assert.Equal("Step par: 20", Text("Canvas/HUD/info/par"));
        // The clicks and the run are meant to reach turn 3. After that hp is set to 2 and one Step
        // must redraw exactly two heart objects.
        Do("click Canvas/Ingame/Inventory/move", "click Canvas/Ingame/Inventory/move", "click Canvas/Ingame/Run", "wait 2");
        p.hp = 2;
        Engine.Step();
        Assert.Equal("turn: 3\nscore: 5", Text("Canvas/HUD/turn"));
        Assert.Equal(2, System.Linq.Enumerable.Count(Engine.Objects(), g => g.name == "heart"));
    }
}
