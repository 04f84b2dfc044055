/*
 * Red-flash style overlay reached through a static handle: Aktivate shows the Image, and Invoke
 * hides it again 0.1 s later.
 */
using UnityEngine;
using UnityEngine.UI;

public class hurtfx : MonoBehaviour
{
  public static hurtfx myHurtscreen;

  private Image sr;

  private void Awake()
  {
    myHurtscreen = this;
  }

  // Start is called before the first frame update
  void Start()
  {
    sr = GetComponent<Image>();
  }

  public void Aktivate()
  {
    sr.enabled = true;
    Invoke("Deaktivate", 0.1f);
  }

  public void Deaktivate()
  {
    sr.enabled = false;
  }

}
