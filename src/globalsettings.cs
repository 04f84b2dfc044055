/*
 * Settings singleton for mute, grit and tooltip flags that survives scene loads. Any later copy
 * destroys its own GameObject.
 */
using UnityEngine;

public class globalsettings : MonoBehaviour
{
    [HideInInspector]
    public static globalsettings me;

    public bool muted;
    public bool grit;
    public bool tooltip = true;

    private void Awake()
    {
        if (me == null)
        {
            me = this; 
        }
        else if (me != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
}
