/*
 * Shows WinDisplay when a Player-tagged collider enters this trigger; nothing here hides it again.
 */
using UnityEngine;

public class lvlcomplete : MonoBehaviour
{
    public GameObject WinDisplay;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            WinDisplay.SetActive(true);
        }
    }
}
