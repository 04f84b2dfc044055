using UnityEngine;

public class quitgame : MonoBehaviour
{
    public void Quit() {
        // Kills the process immediately, bypassing Unity's normal shutdown callbacks.
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
