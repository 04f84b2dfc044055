/*
 * The first time a Player-tagged collider enters this trigger, it hides myMask and plays aud;
 * later entries do nothing.
 */
using UnityEngine;

public class showsecret : MonoBehaviour
{
    public GameObject myMask;
    bool found;
    public AudioSource aud;

    void OnTriggerEnter2D(Collider2D collision) {
        if(collision.gameObject.tag == "Player" && !found) {
            found = true;
            Debug.Log(myMask);
            myMask.SetActive(false);
            aud.Play();
        }
    }
}
