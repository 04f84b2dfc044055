/*
 * Runs the first tutorial as a step machine that is checked once per frame. It unlocks inventory
 * cards a few at a time and plays a dialog for each stage. It then waits for the player to finish
 * a turn or meet a condition before moving on. The fields stepTime and helpProvidedAt show a help
 * dialog at most once per stage after the player idles. Two one-off help dialogs, for damage and
 * for a failed card, interrupt the tutorial by parking step at 0 until their dialog closes. A lost
 * game is undone by moving the player back to safeSpot with full health.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class Tutorial1 : MonoBehaviour
{
    public Transform inventory;
    public Transform timeline;
    public Button executeBtn;
    public Sprite walk;
    public Sprite jump;
    public Sprite doubleJump;
    public Sprite dash;
    public Sprite portal;
    public Sprite portUp;
    public Sprite[] basicSprites;

    public TutorialDialog dialog;
    public GameObject losemenu;
    /// <summary>
    /// Set from outside this class; steps 7 to 11 each wait for one entry, in order.
    /// </summary>
    public bool[] trigger = new bool[5];

    public TutorialDialog.Speech[] part1;
    public TutorialDialog.Speech[] part2;
    public TutorialDialog.Speech[] part3;
    public TutorialDialog.Speech[] part4;
    public TutorialDialog.Speech[] part5;
    public TutorialDialog.Speech[] part6;
    public TutorialDialog.Speech[] part7;
    public TutorialDialog.Speech[] part8;
    public TutorialDialog.Speech[] part9;
    public TutorialDialog.Speech[] help1;
    public TutorialDialog.Speech[] help2;
    public TutorialDialog.Speech[] help3;
    public TutorialDialog.Speech[] helpDmg;
    public TutorialDialog.Speech[] helpDead;
    public TutorialDialog.Speech[] helpFailedCard;
    int step;
    int substep;
    int stepBackup;
    /// <summary>
    /// Highest step that has already shown its idle help, so each stage shows that help at most
    /// once.
    /// </summary>
    int helpProvidedAt;
    bool dmgHelpProvided;
    bool failedCardHelpProvided;
    float stepTime;

    Vector3Int safeSpot;

    /// <summary>
    /// Compares the first c.Length timeline cards with c, in order. Any later cards are not
    /// checked, and the timeline must hold at least c.Length children.
    /// </summary>
    bool checkCommands(Sprite[] c) {
        int count = 0;
        foreach (Sprite s in c) {
            if (timeline.GetChild(count).GetComponent<Image>().sprite != s) {
                return false;
            }
            count++;
        }
        return true;
    }

    /// <summary>
    /// Only activates cards; cards already shown stay shown, so unlocks add up across steps.
    /// </summary>
    void enableCards(Sprite[] cards) {
        for (int i = 0; i < inventory.childCount; i++) {
            Transform c = inventory.GetChild(i);
            if (cards.Contains(c.GetComponent<Image>().sprite)) {
                c.gameObject.SetActive(true);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Hides every card, so each step shows only what it has unlocked so far.
        for (int i=0;i<inventory.childCount;i++){
            Transform c = inventory.GetChild(i);
            c.gameObject.SetActive(false);
        }
        // Moving step from 0 to 1 lets the first Update start stage 1.
        step++;
    }

    // Update is called once per frame
    void Update()
    {
        // Instead of leaving the lose menu up, puts the player back on safeSpot with 5 hp and
        // plays the helpDead explanation.
        if (losemenu.activeSelf) {
            losemenu.SetActive(false);
            player.thePlayer.cellPosition = safeSpot;
            Vector3 thisPosition = world.theWorld.myWorld.GetCellCenterWorld(safeSpot);
            player.thePlayer.transform.position = player.thePlayer.playerdestination = player.thePlayer.oldpos = thisPosition;
            player.thePlayer.hp = 5;
            dialog.speech = helpDead;
            dialog.Startscene();
        }
        if (!dmgHelpProvided && player.thePlayer.DoneWithTurn() && player.thePlayer.hp < 5) {
            if (substep == 0) {
                stepBackup = step;
                // Step 0 matches no case below, so the stages pause until this dialog closes and
                // the saved step is restored.
                step = 0;
                dialog.speech = helpDmg;
                dialog.Startscene();
                substep = 1;
            }
            // An inactive dialog object is taken to mean the dialog has been closed.
            if (substep == 1 && !dialog.gameObject.activeSelf) {
                dmgHelpProvided = true;
                substep = 0;
                step = stepBackup;
            }
        }
        // Works the same way as the damage help and shares substep and stepBackup with it; it
        // triggers when cardSuccess holds a failure.
        if (!failedCardHelpProvided && player.thePlayer.DoneWithTurn() && player.thePlayer.cardSuccess.Contains(player.CardSuccess.failure)) {
            if (substep == 0) {
                stepBackup = step;
                step = 0;
                dialog.speech = helpFailedCard;
                dialog.Startscene();
                substep = 1;
            }
            if (substep == 1 && !dialog.gameObject.activeSelf) {
                failedCardHelpProvided = true;
                substep = 0;
                step = stepBackup;
            }
        }
        switch (step) {
            case 1:
                enableCards(new Sprite[] { walk });
                dialog.speech = part1;
                dialog.Startscene();
                // The execute button stays off until the timeline holds the exact sequence that
                // step 2 asks for.
                executeBtn.enabled = false;
                step++;
                stepTime = Time.time;
                break;
            case 2:
                // stepTime keeps resetting while the dialog is open, so the idle timer starts only
                // after the dialog closes.
                if (dialog.gameObject.activeSelf) {
                    stepTime = Time.time;
                }
                // Example: the dialog closes at 10 s and no turn is played; at 40 s help1 appears,
                // and it never appears again at this step.
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 30) {
                    if (helpProvidedAt < step) {
                        dialog.speech = help1;
                        dialog.Startscene();
                        helpProvidedAt = step;
                    }
                }
                // Enabled only when the first eight cards are all walk.
                executeBtn.enabled = checkCommands(new Sprite[] { walk, walk, walk, walk, walk, walk, walk, walk });
                // Once the player is no longer done with its turn, the commands have started
                // running, and this stage ends.
                if (!player.thePlayer.DoneWithTurn()) {
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 3:
                // Waits for the run to finish before starting the next lesson.
                if (player.thePlayer.DoneWithTurn()) {
                    enableCards(new Sprite[] { jump });
                    dialog.speech = part2;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 4:
                if (dialog.gameObject.activeSelf) {
                    stepTime = Time.time;
                }
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 30) {
                    if (helpProvidedAt < step) {
                        dialog.speech = help2;
                        dialog.Startscene();
                        helpProvidedAt = step;
                    }
                }
                executeBtn.enabled = checkCommands(new Sprite[] { jump });
                if (!player.thePlayer.DoneWithTurn()) {
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 5:
                if (player.thePlayer.DoneWithTurn()) {
                    enableCards(basicSprites);
                    dialog.speech = part3;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 6:
                // Advances only after at least one pickup has been collected.
                if (player.thePlayer.DoneWithTurn() && player.thePlayer.pickupscollected > 0) {
                    enableCards(new Sprite[] { doubleJump });
                    dialog.speech = part4;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 7:
                if (dialog.gameObject.activeSelf) {
                    stepTime = Time.time;
                }
                // Idle help waits 60 s here and 120 s in the later steps.
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 60) {
                    if (helpProvidedAt < step) {
                        dialog.speech = help3;
                        dialog.Startscene();
                        helpProvidedAt = step;
                    }
                }
                if (player.thePlayer.DoneWithTurn() && trigger[0]) {
                    enableCards(new Sprite[] { dash });
                    dialog.speech = part5;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 8:
                if (dialog.gameObject.activeSelf) {
                    stepTime = Time.time;
                }
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 120) {
                    if (helpProvidedAt < step) {
                        dialog.speech = help3;
                        dialog.Startscene();
                        helpProvidedAt = step;
                    }
                }
                if (player.thePlayer.DoneWithTurn() && trigger[1]) {
                    enableCards(new Sprite[] { portal });
                    dialog.speech = part6;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 9:
                if (dialog.gameObject.activeSelf) {
                    stepTime = Time.time;
                }
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 120) {
                    if (helpProvidedAt < step) {
                        dialog.speech = help3;
                        dialog.Startscene();
                        helpProvidedAt = step;
                    }
                }
                if (player.thePlayer.DoneWithTurn() && trigger[2]) {
                    enableCards(new Sprite[] { portUp });
                    dialog.speech = part7;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 10:
                if (dialog.gameObject.activeSelf) {
                    stepTime = Time.time;
                }
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 120) {
                    if (helpProvidedAt < step) {
                        dialog.speech = help3;
                        dialog.Startscene();
                        helpProvidedAt = step;
                    }
                }
                if (player.thePlayer.DoneWithTurn() && trigger[3]) {
                    // The player's cell at the moment trigger[3] is met becomes the respawn point
                    // used after a loss.
                    safeSpot = player.thePlayer.cellPosition;
                    dialog.speech = part8;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
            case 11:
                if (dialog.gameObject.activeSelf) {
                    stepTime = Time.time;
                }
                if (player.thePlayer.DoneWithTurn() && Time.time-stepTime >= 120) {
                    if (helpProvidedAt < step) {
                        dialog.speech = help3;
                        dialog.Startscene();
                        helpProvidedAt = step;
                    }
                }
                // After part9, step becomes 12, which has no case, so from then on only the help
                // and lose checks above still act.
                if (player.thePlayer.DoneWithTurn() && trigger[4]) {
                    dialog.speech = part9;
                    dialog.Startscene();
                    step++;
                    stepTime = Time.time;
                }
                break;
        }
    }
}
