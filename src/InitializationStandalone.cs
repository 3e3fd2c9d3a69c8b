/*
 * Turns on every input device once, when this component's Start runs.
 */
using UnityEngine;

public class InitializationStandalone : MonoBehaviour
{
  void Start()
  {
    InputManager.EnableAllDevices();
  }

}
