/*
 * Screen data carrying the mission the quest screen should open on.
 */
using DB;
using UnityEngine;

namespace MelroTia.UI
{
	[CreateAssetMenu(menuName = "UI/Data/Quests")]
	public class UIQuestsData : UIGenericData
	{
		public MissionLogic mission;

		public override void LoadGameData(DAO db)
		{
		}
	}
}
