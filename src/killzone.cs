/*
 * Kills the player when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class killzone : MonoBehaviour
{
  private void OnTriggerEnter2D(Collider2D collision)
  {
    if (collision.gameObject.tag == "Player")
    {
      player.thePlayer.Die();
    }
  }
}
