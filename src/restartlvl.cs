/*
 * Reloads the current scene with retry.template marked as a reload, or loads the scene at build
 * index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class restartlvl : MonoBehaviour
{
    public void restart()
    {
        retry.template.isReload = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene ().buildIndex);
    }

    public void quittomenu()
    {
        SceneManager.LoadScene(0);        
    }
}
