/*
 * Holds the dialogue shown from the network coach button and toggles its alert through a stored
 * variable, NetworkCoachButton_State (1 on, 0 off).
 */
using UnityEngine;
using MelroTia.Dialogues;

[CreateAssetMenu(menuName = "Logic/Network Coach")]
public class NetworkCoachLogic : VisualLogic
{	
	public DialogueGraph defaultDialogue;
	private DialogueGraph currentDialogue;

	public void EnableAlertOnButton(DialogueGraph dialogue)
	{
		currentDialogue = dialogue;
		ManagerSingleton<DataManager>.Get.db.Variable.SetVariable("NetworkCoachButton_State", 1);
    }

    public void DisableAlertOnButton()
    {
        // Clears only the flag: a pending dialogue stays queued for the next GetDialogue.
        ManagerSingleton<DataManager>.Get.db.Variable.SetVariable("NetworkCoachButton_State", 0);
    }
	
	/// <summary>
	/// A queued dialogue is returned once and then cleared, so later calls fall back to
	/// defaultDialogue.
	/// </summary>
	public DialogueGraph GetDialogue()
	{
		if(currentDialogue != null)
		{
			DialogueGraph dialogue = currentDialogue;
			currentDialogue = null;
			return dialogue;
		}
		
		return defaultDialogue;
	}
}
