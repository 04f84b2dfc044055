/*
 * Each frame writes the player's pickup count followed by " x" into this object's text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PointDisplay : MonoBehaviour
{
    void Update()
    {
        GetComponent<TextMeshProUGUI>().text = player.thePlayer.pickupscollected.ToString() + " x" ;
    }
}
