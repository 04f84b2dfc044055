/*
 * Turns the cards on the timeline into a command string and passes it to the player's Execute, on
 * a click or on the space key. Each timeline child's Image sprite is compared with the assigned
 * sprites in order and mapped to one character.
 */
using UnityEngine;
using UnityEngine.UI;


public class RunButton : MonoBehaviour
{
    public Transform timeline;
    public Sprite wait;
    public Sprite move;
    public Sprite run;
    public Sprite turnAround;
    public Sprite jump;
    public Sprite drop;
    public Sprite doubleJump;
    public Sprite dash;
    public Sprite portUp;
    public Sprite portal;
    public bool ignoreSpace;

    private void Update() {
        // Space works only while the Button component is enabled, so anything that disables the
        // button also blocks the key.
        if (Input.GetKeyDown("space") && GetComponent<Button>().enabled && !ignoreSpace)
        {
            OnClick();
        }
    }

    public void OnClick() {
        // Clicks during a running turn are ignored.
        if (!player.thePlayer.DoneWithTurn()) {
            return;
        }
        string input = string.Empty;
        for (int i=0;i<timeline.childCount;i++){
            Sprite c = timeline.GetChild(i).gameObject.GetComponent<Image>().sprite;
            if (c == wait) {
                input+="W";
            }
            else if (c == move) {
                input+="M";
            }
            else if (c == run) {
                input+="R";
            }
            else if (c == turnAround) {
                input+="T";
            }
            else if (c == jump) {
                input+="J";
            }
            else if (c == drop) {
                input+="_";
            }
            else if (c == doubleJump) {
                input+="2";
            }
            else if (c == dash) {
                input+="D";
            }
            else if (c == portUp) {
                input+="P";
            }
            else if (c == portal) {
                input+="O";
            }
            else {
                input+="E";
            }
        }
        player.thePlayer.Execute(input);
    }
}
