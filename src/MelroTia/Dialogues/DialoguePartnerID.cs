/*
 * Answers only the PartnerId output port, with the id of the Youtuber record the lookup returns
 * for relation level Married. Null is returned when the DataManager or such a record is missing,
 * and for every other port.
 */
using DB;
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Partner Id")]
	public class DialoguePartnerID : DialogueNode
	{
		public YoutuberID PartnerId;

		public override object GetValue(NodePort port)
		{			
			if (port != null && port.IsOutput && "PartnerId".CompareTo(port.fieldName) == 0)
			{
				if (ManagerSingleton<DataManager>.get != null)
				{
					var partnerData = ManagerSingleton<DataManager>.get.db.Youtuber;
					// Only the single record this lookup returns is used, whatever others share
					// the Married level.
					DB.Youtuber partner = partnerData.GetByRelation_Level(SocialRelationLevel.Married);
					if (partner != null)
					{
						return partner.id;
					}
				}
			}
			
			return null;
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
