/*
 * Menu handler whose methods each load one scene by a build index set in the inspector. The
 * tutorial, the six levels and the credits each have their own index field. startselectmenu and
 * endselectmenu swap which of the two menu panels is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadspeclvl : MonoBehaviour
{
  public GameObject Selectmenu;
  public GameObject mainmenu;

  /// <summary>
  /// These are build-settings indices and must match the scene order in the build.
  /// </summary>
  public int tut = 1;
  public int lvl1 = 4;
  public int lvl2 = 6;
  public int lvl3 = 8;
  public int lvl4 = 10;
  public int lvl5 = 12;
  public int lvl6 = 14;
  public int credits = 15;

  public void loadtut()
  {
    SceneManager.LoadScene(tut);
  }

  public void loadlvl1()
  {
    SceneManager.LoadScene(lvl1);
  }

  public void loadlvl2()
  {
    SceneManager.LoadScene(lvl2);
  }

  public void loadlvl3()
  {
    SceneManager.LoadScene(lvl3);
  }

  public void loadlvl4()
  {
    SceneManager.LoadScene(lvl4);
  }

  public void loadlvl5()
  {
    SceneManager.LoadScene(lvl5);
  }

  public void loadlvl6()
  {
    SceneManager.LoadScene(lvl6);
  }

  public void loadlvlcredits()
  {
    SceneManager.LoadScene(credits);
  }

  public void startselectmenu()
  {
    Selectmenu.SetActive(true);
    mainmenu.SetActive(false);
  }

  public void endselectmenu()
  {
    Selectmenu.SetActive(false);
    mainmenu.SetActive(true);
  }
}
