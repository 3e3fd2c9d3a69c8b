/*
 * Empty screen type; all of its behavior comes from UIScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem.UI;
using MelroTia.UI;

public class UINewtubeBroken : UIScreen
{
  
}
