/*
 * Dialogue node that passes an energy amount, taken from the connected input or the field, to the
 * energy system's ModifyEnergy.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Player/Modify Energy")]
	public class DialogueActionModifyEnergy : DialogueAction
	{
		public float energyAmount;

		public override void Execute()
		{
			float amount = GetInputValue("energyAmount", energyAmount);
			ManagerSingleton<DataManager>.get.energy.ModifyEnergy(amount);
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
