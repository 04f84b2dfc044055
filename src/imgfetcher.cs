using UnityEngine;
using UnityEngine.UI;

public class imgfetcher : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Relies on world.Awake having set theWorld before this Start runs.
        GetComponent<Image>().sprite = world.theWorld.pickupimg;
    }
}
