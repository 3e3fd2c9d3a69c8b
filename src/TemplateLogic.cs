/*
 * Holds one callback and forwards integer result codes to it. SetCallback replaces any earlier
 * callback, and ReturnCode does nothing when none is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Logic/Template")]
public class TemplateLogic : VisualLogic
{
	System.Action<int> executionCompleteCallback;
	public void SetCallback(System.Action<int> _executionCompleteCallback)
	{
		executionCompleteCallback = _executionCompleteCallback;
	}

	public void ReturnCode(int code)
	{
		if(executionCompleteCallback != null)
			executionCompleteCallback(code);
	}
}
