/*
 * Shows the end-of-level screen: on enable it settles the timeline, fills in the result fields and
 * total, and fetches the level's high scores through HSController. SubmitScore posts the total
 * under the entered name and then reloads that list.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class winmenu : MonoBehaviour
{
    public TextMeshProUGUI par;
    public TextMeshProUGUI pickups;
    public TextMeshProUGUI hp;
    public TextMeshProUGUI cardscore;
    public TextMeshProUGUI total;

    public TextMeshProUGUI highscores;

    public TMP_InputField username;
    public Button submitBtn;
    public TimelineDragDropHandler timeline;

    /// <summary>
    /// Replaced in Awake, before OnEnable shows the totals, by the level's expected turns.
    /// </summary>
    int expectedTurnCount = 25;

    void Awake()
    {
        expectedTurnCount = world.theWorld.expectedTurns;
    }

    void OnEnable()
    {
        // Banks the last turn's card score before it is shown and totalled, and drops the turn's
        // results so the timeline does not score the emptied slots again.
        timeline.Clear();
        player.thePlayer.cardSuccess.Clear();
        player.thePlayer.queue = string.Empty;
        // Par is the number of turns left under the level's expectation, and it goes negative when
        // the level took longer.
        par.text = (expectedTurnCount - world.theWorld.turn).ToString();
        pickups.text = player.thePlayer.pickupscollected.ToString();
        cardscore.text = player.thePlayer.cardPlayingScore.ToString();
        hp.text = player.thePlayer.hp + "/5";
        total.text = Calculatescore().ToString();
        StartCoroutine(HSController.GetScores(SceneManager.GetActiveScene().name, highscores));
    }

    private IEnumerator ShowSubmitProgress()
    {
        submitBtn.GetComponentInChildren<TextMeshProUGUI>().text = "Submitted";
        yield return true;
    }

    public void SubmitScore()
    {
        if(username.text == string.Empty)
        {
            return;
        }
        username.interactable = false;
        submitBtn.interactable = false;
        submitBtn.GetComponentInChildren<TextMeshProUGUI>().text = "Submitting...";
        // A coroutine runs each IEnumerator it yields to completion before resuming, so the post,
        // the high-score reload and the label change happen strictly in that order.
        StartCoroutine(new[] { HSController.PostScores(SceneManager.GetActiveScene().name, username.text, Calculatescore(), world.theWorld.turn, player.thePlayer.replay), HSController.GetScores(SceneManager.GetActiveScene().name, highscores), ShowSubmitProgress() }.GetEnumerator());
    }

    /// <summary>
    /// Weights turns under par by 32, pickups by 256 and hit points by 512, then adds the card
    /// score: 5 turns under par, 2 pickups, 3 hp and 10 card points give 160 + 512 + 1536 + 10 =
    /// 2218.
    /// </summary>
    public int Calculatescore()
    {
        int Score = 0;
        Score += (expectedTurnCount - world.theWorld.turn) * 32;
        Score += 256 * player.thePlayer.pickupscollected;
        Score += 512 * player.thePlayer.hp;
        Score += player.thePlayer.cardPlayingScore;
        return Score;
    }

    public void LoadNextlvl()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
