using UnityEngine;

public class HeartDisplay : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        for (int i=0;i<transform.childCount;i++){
            // Child i is shown while i+1 <= hp, so hp 3 shows the first three hearts and hp 0 or
            // below hides them all.
            transform.GetChild(i).gameObject.SetActive(i+1<=player.thePlayer.hp);
        }
    }
}
