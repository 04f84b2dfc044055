/*
 * Pauses this object's Animator whenever the player reports being done with its turn.
 */
using UnityEngine;
using UnityEngine.UI;


public class portalcontroll : MonoBehaviour
{
   
    Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
    }
    void Update()
    {
        // Rechecked each frame, so the animation speed follows the turn state.
        if (player.thePlayer.DoneWithTurn())
        {
            anim.speed = 0;
        }
        else
        {
            anim.speed = 1f;
        }
    }
}
