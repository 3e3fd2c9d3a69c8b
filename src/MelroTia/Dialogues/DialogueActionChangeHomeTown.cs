/*
 * Dialogue node that buys a new home town: if the player can pay the house location price, the
 * town is stored and its home map spot is added.
 */
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Player/Change home town")]
	public class DialogueActionChangeHomeTown : DialogueAction
	{
		public Town homeTown;

		public override void Execute()
		{
			// Spending happens inside the condition, so the flag and the map spot change only
			// after payment succeeds.
			if (DataManager.get != null && DataManager.get.money.SpendMoney(DataManager.get.house.PriceHomeLocation))
			{
				DataManager.get.HomeTownFlag = homeTown;
				switch (homeTown)
				{
				case Town.Center:
					DataManager.get.worldMap.AddMapSpot(EMapSpot.home_center);
					break;
				case Town.CityHall:
					DataManager.get.worldMap.AddMapSpot(EMapSpot.home_hall);
					break;
				case Town.Port:
					DataManager.get.worldMap.AddMapSpot(EMapSpot.home_port);
					break;
				default:
					UnityEngine.Debug.LogError(new System.NotImplementedException("DialogueActionChangeHomeTown( " + homeTown.ToString() + " )"));
					break;
				}
			}
			// The idle state is entered whether or not the purchase went through.
			GameStateManager.get.ChangeGameState("GameStateIdle");
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
