/*
 * Holds a list of input actions, one input pattern.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputsPattern
{
	public List<UnityEngine.InputSystem.InputAction> inputs;
}
