using UnityEngine;
using UnityEngine.SceneManagement;

//keeps stats through restart levels
public class retry : MonoBehaviour
{
    //Variables
    public static retry template;
    public bool isReload;

    public int run;
    public int dash;
    public int mjump;
    public int portal;

    public int portup;
    public int points;

    /// <summary>
    /// The first instance persists across loads. Copies brought in by reloaded scenes are
    /// destroyed, so the counters carry over restarts.
    /// </summary>
    void Awake() 
    {
        //If the retry called 'template' doesnt exist, then make this retry the template
        //if there is more than one retry (retry is cloned when SceneManager.LoadScene is called) destroy the clone
        if(template == null) {
            template = this;
        }
        else {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }
}
