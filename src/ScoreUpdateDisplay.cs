/*
 * Shows a score change in a coloured box that can be crossed out, and reports how much of the
 * change still counts. Show stores the value, and getScoreDiff returns 0 once the bar is shown or
 * the box is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScoreUpdateDisplay : MonoBehaviour
{
    public GameObject box;
    public GameObject bar;
    public TextMeshProUGUI text;
    int score;

    private void Start()
    {
        hide();
    }

    public void Show(int diff)
    {
        score = diff;
        if (diff >= 0)
        {
            box.GetComponent<Image>().color = new Color(0.1f, 0.6f, 0.0f, 1.0f);
            text.text = "+" + diff.ToString();
        }
        else {
            box.GetComponent<Image>().color = new Color(0.6f, 0.1f, 0.0f, 1.0f);
            text.text = diff.ToString();
        }
        bar.SetActive(false);
        box.SetActive(true);

    }

    public void CrossOut()
    {
        // Only values shown with '+' can be crossed out, which means gains and zero; a loss always
        // stays counted.
        if (text.text[0] == '+')
        {
            bar.SetActive(true);
        }
    }

    public void hide()
    {
        box.SetActive(false);
    }

    public int getScoreDiff()
    {
        if (bar.activeSelf || !box.activeSelf)
        {
            return 0;
        }
        return score;
    }
}
