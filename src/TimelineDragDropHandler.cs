/*
 * Runs the row of timeline slots, which are this object's child Images, where cards are placed
 * between turns and then coloured and scored while a turn plays. Cards arrive through drop or
 * quickPush, or by dragging within the row: OnBeginDrag lifts a card into a floating copy, OnDrag
 * moves it, and OnEndDrag places it or returns it to inventory. Update compares
 * player.thePlayer.DoneWithTurn with the previous frame, outlines slots from cardSuccess during a
 * turn, and calls Clear when the turn ends. A slot's sprite and GameObject name together record
 * its card, with "empty" meaning none.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimelineDragDropHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    private Canvas myCanvas;
    public Sprite empty;
    public InvDragHandler inventory;

    void OnEnable()
    {
        myCanvas = GetComponentInParent<Canvas>();
    }

    /// <summary>
    /// Adds each slot's pending score from its ScoreUpdateDisplay to cardPlayingScore, then resets
    /// every slot to the empty sprite and name and hides its score label.
    /// </summary>
    public void Clear()
    {
        int score = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            child.GetComponent<Image>().sprite = empty;
            child.name = "empty";
            score += transform.GetChild(i).GetComponent<ScoreUpdateDisplay>().getScoreDiff();
            child.GetComponentInChildren<ScoreUpdateDisplay>().hide();
        }
        player.thePlayer.cardPlayingScore += score;
    }

    Image draggedCard;

    /// <summary>
    /// True when the previous frame was mid-turn, so Clear runs only on the frame the turn
    /// finishes, not on every frame between turns.
    /// </summary>
    bool wasRunning = false;
    void Update()
    {
        bool done = player.thePlayer.DoneWithTurn();
        if (wasRunning && done)
        {
            Clear();
        }
        wasRunning = !done;

        // Wait, turn and empty slots neither raise nor reset the streak, so each card's bonus is
        // its place in the run squared: three successes in a row show 1, 4 and 9.
        int successStreak = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            // Only slots that already have a result get an outline; later slots, and all slots
            // between turns, get a transparent one.
            if(!done && player.thePlayer.cardSuccess.Count > i)
            {
                if (player.thePlayer.cardSuccess[i] == player.CardSuccess.success)
                {
                    child.GetComponent<Outline>().effectColor = new Color(0.1f, 0.6f, 0, 1);
                    if (child.name != "empty" && (child.name != "wait" && child.name != "turn"))
                    {
                        successStreak++;
                        child.GetComponent<ScoreUpdateDisplay>().Show(successStreak*successStreak);
                    }
                    else
                    {
                        child.GetComponent<ScoreUpdateDisplay>().Show(1);
                    }
                        
                }
                else if (player.thePlayer.cardSuccess[i] == player.CardSuccess.failure)
                {
                    child.GetComponent<Outline>().effectColor = new Color(0.6f, 0.1f, 0, 1);
                    child.GetComponent<ScoreUpdateDisplay>().Show(-1);
                    successStreak = 0;
                    // A failure crosses out the scores on every earlier slot.
                    for(int j = 0; j < i; j++)
                    {
                        transform.GetChild(j).GetComponent<ScoreUpdateDisplay>().CrossOut();
                    }

                }
                else
                {
                    child.GetComponent<Outline>().effectColor = new Color(0.1f, 0.6f, 0, 1);
                }
            }
            else
            {
                child.GetComponent<Outline>().effectColor = new Color(0, 0, 0, 0);
            }
                
        }

    }

    /// <summary>
    /// Works only between turns and with the pointer inside the row; the slot's old name goes to
    /// inventory.increaseCount before being overwritten. A false result lets the caller return the
    /// card itself.
    /// </summary>
    public bool drop(PointerEventData eventData, Image card)
    {
        if (!player.thePlayer.DoneWithTurn())
        {
            return false;
        }
        if (!RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, eventData.position))
        {
            return false;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (RectTransformUtility.RectangleContainsScreenPoint(child.transform as RectTransform, eventData.position))
            {
                inventory.increaseCount(child.name);
                child.GetComponent<Image>().sprite = card.sprite;
                child.name = card.name;
                return true;
            }
        }
        return false;
    }

    public bool quickPush(Image card)
    {
        if (!player.thePlayer.DoneWithTurn())
        {
            return false;
        }
        // Walks back from the last slot while slots are empty, so firstEmpty lands just after the
        // last filled slot: for [A, empty, B, empty, empty] it is 3, not 1. A filled last slot
        // leaves it at childCount and the push fails.
        int firstEmpty = transform.childCount;
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.GetComponent<Image>().sprite == empty)
            {
                firstEmpty = i;
            }
            else
            {
                break;
            }
        }
        if (firstEmpty < transform.childCount && firstEmpty >= 0)
        {
            transform.GetChild(firstEmpty).gameObject.GetComponent<Image>().sprite = card.sprite;
            transform.GetChild(firstEmpty).gameObject.name = card.name;
            return true;
        }
        return false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!player.thePlayer.DoneWithTurn())
        {
            return;
        }
        if (!RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, eventData.position))
        {
            return;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.GetComponent<Image>().sprite != empty)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(child.transform as RectTransform, eventData.position))
                {
                    // The copy is moved to the canvas as last sibling so it draws on top; the slot
                    // empties at once, so until the drag ends the card exists only in draggedCard.
                    draggedCard = Instantiate(child.GetComponent<Image>());
                    draggedCard.transform.SetParent(myCanvas.transform);
                    draggedCard.transform.SetAsLastSibling();
                    draggedCard.name = child.name;
                    child.GetComponent<Image>().sprite = empty;
                    child.name = "empty";
                    break;
                }
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (draggedCard == null)
        {
            return;
        }

        draggedCard.transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (draggedCard != null)
        {
            // Dropped anywhere off the row, the card goes back to the inventory count; the
            // floating copy is destroyed either way.
            if (!drop(eventData, draggedCard))
            {
                inventory.increaseCount(draggedCard.name);
            }
            Destroy(draggedCard.gameObject);
        }
    }
}
