/*
 * Loads the scene whose build index follows the active one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadnexscene : MonoBehaviour
{
    public void LoadNextlvl()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
