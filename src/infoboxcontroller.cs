/*
 * Fills three labels once at start from the world singleton: the level name, its draft point
 * budget and its expected turn count as par.
 */
using UnityEngine;
using TMPro;

public class infoboxcontroller : MonoBehaviour
{
    public TextMeshProUGUI Lvlname;
    public TextMeshProUGUI Draftpoints;
    public TextMeshProUGUI LvlPar;

    // Start is called before the first frame update
    void Start()
    {
        Lvlname.text = "Name: " + world.theWorld.Levelname;
        Draftpoints.text = "Draftpoints: " + world.theWorld.draftpoints;
        LvlPar.text = "Step par: " + world.theWorld.expectedTurns;
    }
}
