/*
 * Pressing Escape or S loads the scene gofurther build indices after the current one; for example,
 * index 2 with gofurther 1 loads scene 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class tutskip : MonoBehaviour
{
    public int gofurther;


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.S)){
            Skiptoscene();
        }
        
    
    }

    private void Skiptoscene(){
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + gofurther);
    }
}
