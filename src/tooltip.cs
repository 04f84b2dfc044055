/*
 * Follows the mouse with a tooltip window through one static instance; Activate shows it only when
 * globalenabled is set, and Deactivate always hides it.
 */
using UnityEngine;
using TMPro;

public class tooltip : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static tooltip thetooltip;
    public bool globalenabled;
    public TextMeshProUGUI content;
    public GameObject Window;
    public Transform pivot;
    public bool active = true;

    private void Awake()
    {
        thetooltip = this;
    }

    void LateUpdate()
    {
        if (active)
        {
            // When the cursor is at or left of pivot, the tooltip is moved 253.08 right and 20
            // down from it.
            if (Input.mousePosition.x > pivot.position.x)
            {
                gameObject.transform.position = Input.mousePosition;
            }
            else
            {
                gameObject.transform.position = Input.mousePosition + new Vector3(253.08f, -20, 0);
            }
        }

    }

    public void Activate()
    {
        if (globalenabled)
        {
            active = true;
            Window.SetActive(true);
        }

    }

    public void Deactivate()
    {
        active = false;
        Window.SetActive(false);
    }
}
