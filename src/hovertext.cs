/*
 * While the pointer is over this UI element, display shows Levelname; leaving clears the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class hovertext : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

  public TextMeshProUGUI display;

  public string Levelname;

  public void OnPointerEnter(PointerEventData eventData)
  {
    display.text = Levelname;
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    display.text = string.Empty;
  }
}
