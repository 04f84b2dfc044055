using UnityEngine;

public class pickup : MonoBehaviour
{
    AudioSource aud;
    /// <summary>
    /// Stops a second touch from counting again while the sound plays.
    /// </summary>
    bool dead;
    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
        GetComponent<SpriteRenderer>().sprite = world.theWorld.pickupimg;
    }

    //Handles what happens when the player comes into contact with the pickup
    void OnTriggerEnter2D(Collider2D collision) {
        if(collision.gameObject.tag == "Player" && !dead) {
            player.thePlayer.pickupscollected++;
            aud.Play();
            GetComponent<SpriteRenderer>().enabled = false;
            // The one-second delay lets the clip finish before the component is destroyed.
            Invoke("kill", 1f);
            dead = true;
        }
    }
    
    void kill() {
        Destroy(this);
    }
}
