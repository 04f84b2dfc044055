using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Informs actors when to take a Turn.
/// </summary>
public class TurnMaster : MonoBehaviour
{
    /// <summary>
    /// List of objects that take a turn each time the player finishes a turn.
    /// </summary>
    List<IActor> actors;

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
        // Reset every frame before the checks below, so the turn counter advances on every move
        // here.
        player.thePlayer.turnwrapup = false;
        if (!player.thePlayer.DoneWithTurn())
        {
            if(actors == null)
            {
                // Actors are gathered once, on the first frame a turn runs; objects tagged later
                // are not included.
                actors = new List<IActor>(from a in GameObject.FindGameObjectsWithTag("Actor") select a.GetComponent<IActor>());
            }
            // The player and all actors advance together, one step each, only after the player's
            // current move is done.
            if (player.thePlayer.DoneWithMove())
            {
                if (!player.thePlayer.turnwrapup)
                {
                    world.theWorld.turn += 1;

                }
                player.thePlayer.NextMove();
                foreach (IActor a in actors)
                {
                    a.NextMove();
                }
            }
        }
    }
}
