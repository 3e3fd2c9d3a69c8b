/*
 * Returns the name of the Youtuber record found for relation level Married, for every port. An
 * empty string is returned when no DataManager or matching record exists. The _pName field is not
 * read.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Partner Name")]
	public class DialoguePartnerName : DialogueNode
	{
		[SerializeField]
		private string _pName;


		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			if (ManagerSingleton<DataManager>.get != null)
			{
                var partnerData = ManagerSingleton<DataManager>.get.db.Youtuber;
                DB.Youtuber partner = partnerData.GetByRelation_Level(SocialRelationLevel.Married);
				if (partner != null)
				{
					return partner.name;
				}
			}
			
			return "";
		}
	}
}
