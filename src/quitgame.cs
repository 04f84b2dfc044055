using UnityEngine;

public class quitgame : MonoBehaviour
{
    public void Quit() {
        // Ends the player through the engine's normal shutdown; the editor ignores it.
        Application.Quit();
    }
}
