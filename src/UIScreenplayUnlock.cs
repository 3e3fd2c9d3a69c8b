/*
 * Fills a screenplay unlock widget with an icon and a name; UICommonUnlockReaction calls Setup
 * with the screenplay's icon and localized name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenplayUnlock : MonoBehaviour
{
  public Image screnplayIcon;
  public TextMeshProUGUI screenplayNameText;

  public void Setup(Sprite icon, string _screenplayName)
  {
    screnplayIcon.sprite = icon;
    screenplayNameText.text = _screenplayName;
  }
}
