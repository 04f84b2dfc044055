using UnityEngine;

/// <summary>
/// A tutorial checkpoint: touching this sets its entry in the tutorial's trigger list.
/// </summary>
public class checkpoint : MonoBehaviour
{
  public Tutorial1 tutorial;
  public int index;

  private void OnTriggerEnter2D(Collider2D collision)
  {
    if (collision.gameObject.tag == "Player")
    {
      tutorial.trigger[index] = true;
    }
  }
}
