/*
 * Shows the current turn number and card-playing score, refreshed every frame.
 */
using TMPro;
using UnityEngine;

public class TurnDisplay : MonoBehaviour
{
    void Update()
    {
        GetComponent<TextMeshProUGUI>().text = "turn: " + world.theWorld.turn + "\nscore: " + player.thePlayer.cardPlayingScore;
    }
}
