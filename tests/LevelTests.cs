/*
 * Plays cards through Play's helpers and checks the outcome. The turn tests lay cards with the
 * host's click and drag commands, then read the HUD and the timeline. The card tests draw small
 * maps, hand letter codes to the player, and check its cell, each card's success and its hit
 * points. Map puts its last row at y = 10, so a two-row map stands the player at y = 11.
 */
using UnityEngine;
using Xunit;
using static Play;
using Success = player.CardSuccess;

public class TurnTests
{
    [Fact]
    public void A_turn_carries_out_the_laid_cards_one_per_move()
    {
        var p = Level();
        Do("click Canvas/Ingame/Inventory/move", "drag Canvas/Ingame/Inventory/move Canvas/Ingame/Timeline/2",
            "click Canvas/Ingame/Run", "wait 4");
        Assert.Equal(Cell(3, 2), p.cellPosition);
        // The click lays a move in slot 0 and the drag lays one in slot 2, so the empty slot 1
        // reads skipped between the two successes.
        Assert.Equal(new[] { Success.success, Success.skipped, Success.success }, p.cardSuccess.GetRange(0, 3));
        Assert.Equal("turn: 3\nscore: 5", Text("Canvas/HUD/turn"));
        Assert.Equal("empty empty empty empty empty empty empty empty", Timeline());
    }

    [Fact]
    public void Timeline_scores_the_square_of_the_streak_and_crosses_out_on_a_failure()
    {
        var p = Map("P..#", "####");
        // The drag fills slot 1 and each click then lays a move after the last one, so slots 1 to
        // 3 hold moves. The first two reach x = 2; the third runs into the wall at x = 3.
        Do("drag Canvas/Ingame/Inventory/move Canvas/Ingame/Timeline/1", "click Canvas/Ingame/Inventory/move", "click Canvas/Ingame/Inventory/move", "click Canvas/Ingame/Run");
        Program.Run(0.7f);
        // Two successes in a row score 2 squared.
        Assert.Equal("+4", Text("Canvas/Ingame/Timeline/2/box/text"));
        Move();
        Assert.Equal("-1", Text("Canvas/Ingame/Timeline/3/box/text"));
        Assert.False(Obj("Canvas/Ingame/Timeline/0/bar").activeSelf);
        Assert.True(Obj("Canvas/Ingame/Timeline/1/bar").activeSelf);
        Assert.True(Obj("Canvas/Ingame/Timeline/2/bar").activeSelf);
        Program.Run(1);
        Assert.Equal(-1, p.cardPlayingScore);
    }
}

public class CardRuleTests
{
    [Fact]
    public void Move_and_run_stop_at_a_wall()
    {
        // The player at x = 0 faces the wall at x = 1, so neither card moves it.
        var p = Map("P#", "##");
        Turn("MR");
        Assert.Equal(Cell(0, 11), p.cellPosition);
        Assert.Equal(new[] { Success.failure, Success.failure }, p.cardSuccess);
        p = Map("P.#", "###");
        Turn("R");
        Assert.Equal(Cell(1, 11), p.cellPosition);
        Assert.Equal(Success.success, p.cardSuccess[0]);
    }

    [Fact]
    public void Jump_rises_two_and_steps_one_and_double_jump_only_works_in_the_air()
    {
        var p = Map("P....", "#####");
        Turn("2");
        Assert.Equal(Success.failure, p.cardSuccess[0]);
        p.Execute("J2");
        Engine.Step();
        Assert.Equal(Cell(1, 13), p.cellPosition);
        Move();
        Assert.Equal(Cell(2, 15), p.cellPosition);
        Program.Run(3);
        Assert.Equal(new[] { Success.success, Success.success }, p.cardSuccess);
    }

    [Fact]
    public void Drop_goes_through_a_semisolid_but_not_a_wall()
    {
        // Rows run from y = 14 down: semisolid at 13, air at 12, walls below. The first drop lands
        // at 12, and the second meets a wall.
        var p = Map("P", "=", ".", "#", "#");
        Turn("_");
        Assert.Equal(Cell(0, 12), p.cellPosition);
        Turn("_");
        Assert.Equal(Success.failure, p.cardSuccess[0]);
    }

    [Fact]
    public void Dash_crosses_a_block_and_guards_against_a_hit_that_turn()
    {
        var p = Map("P#..", "####");
        Turn("D");
        Assert.Equal(Cell(2, 11), p.cellPosition);
        p.Hurt();
        Assert.Equal(5, p.hp);
        Turn("W");
        p.Hurt();
        Assert.Equal(4, p.hp);
    }

    [Fact]
    public void Port_up_passes_one_block_thick_ceiling_only()
    {
        var p = Map(".", "#", "P", "#");
        Turn("P");
        Assert.Equal(Cell(0, 13), p.cellPosition);
        p = Map(".", "#", "#", "P", "#");
        Turn("P");
        Assert.Equal(Success.failure, p.cardSuccess[0]);
        Assert.Equal(Cell(0, 11), p.cellPosition);
    }

    [Fact]
    public void The_first_portal_card_places_a_portal_and_the_next_returns_to_it()
    {
        var p = Map("P...", "####");
        int Portals() => System.Linq.Enumerable.Count(Engine.Objects(), g => g.GetComponent<portalcontroll>() != null);
        Turn("OMMO");
        Assert.Equal(Cell(0, 11), p.cellPosition);
        Assert.Equal(0, Portals());
        Turn("O");
        Assert.Equal(1, Portals());
    }

    [Fact]
    public void A_fall_covers_at_most_four_cells_a_move()
    {
        // One frame in, cellPosition already holds the first move's target, four cells below y =
        // 17. The next move lands at 11, on the floor at y = 10.
        var p = Map("P", ".", ".", ".", ".", ".", ".", "#");
        p.Execute("W");
        Engine.Step();
        Assert.Equal(Cell(0, 13), p.cellPosition);
        Move();
        Assert.Equal(Cell(0, 11), p.cellPosition);
    }
}
