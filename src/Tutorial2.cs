/*
 * Runs a second tutorial. It plays an opening dialog and records the player's start cell. If the
 * player then idles without climbing above that cell, it shows one in-game help dialog.
 */
using UnityEngine;

public class Tutorial2 : MonoBehaviour
{
    public TutorialDialog dialog;
    public TutorialDialog dialogIngame;
    public TutorialDialog.Speech[] speechStart;
    public TutorialDialog.Speech[] helpImpossible;

    int step;
    int substep;
    int stepBackup;
    float stepTime;
    bool helpProvided;

    Vector3Int startPos;

    // Start is called before the first frame update
    void Start()
    {
        step++;
    }

    // Update is called once per frame
    void Update()
    {
        switch (step) {
            case 1:
                startPos = player.thePlayer.cellPosition;
                dialog.speech = speechStart;
                dialog.Startscene();
                step++;
                stepTime = Time.time;
                break;
            case 2:
                // The timer restarts on every frame while the world turn counter is 0, so the 30
                // seconds are measured from the last frame at turn 0.
                if (world.theWorld.turn == 0) {
                    stepTime = Time.time;
                }
                // Example: starting at y 4, a player who is still at y 4 or lower and done with
                // the turn 30 s later gets the help, once.
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 30 && player.thePlayer.cellPosition.y <= startPos.y) {
                    if (!helpProvided) {
                        dialogIngame.speech = helpImpossible;
                        dialogIngame.Startscene();
                        helpProvided = true;
                    }
                }
                break;

        }
    }
}
