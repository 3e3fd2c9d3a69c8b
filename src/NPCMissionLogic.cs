/*
 * Drives a mission given by one NPC. It launches starting and completion dialogues, and tracks
 * side dialogues with other NPCs that may require an item. The viewed flag on each side entry is
 * not serialized, so InitMissionState rebuilds it from saved mission parameters. HasDialogueForMe
 * records each dialogue it hands out, both in that flag and in the database. The required-entry
 * checks and the item lookups read those flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelroTia.Dialogues;

[Serializable]
[CreateAssetMenu(menuName = "Logic/NPC Mission")]
public class NPCMissionLogic : MissionLogic
{	
	/// <summary>
	/// One side dialogue: which NPC offers it, the item that unlocks it, and whether it can be
	/// replayed or must be seen for the mission.
	/// </summary>
	[Serializable]
	public class NPCMissionExtraCharacter
	{
		public YoutuberID npc;
		public DialogueGraph extraDialogue;
		public ItemID questItem;
		public bool reusable = false;
		public bool required = true;
        [NonSerialized]
		public bool viewed = false;
	}
	
	public YoutuberID youtuberGiver;
	public DialogueGraph startingDialogue;
	public DialogueGraph pendingDialogue;
    public LocaleKey droneClue;
    public DialogueGraph completeDialogue;
	public List<NPCMissionExtraCharacter> extraDialogues;

    public bool addInteractionPoints = true;

	/// <summary>
	/// True as soon as any required entry is reusable or unseen, so a reusable required entry keeps
	/// this true even after it is viewed.
	/// </summary>
	public bool HasRequiredsNotViewed()
	{
		bool result = false;
		extraDialogues.ForEach(ed =>
		{
			if (ed.required)
			{
				if((ed.reusable) || (!ed.viewed))
				{
					result = true;
				}
			}
		});
		return result;
	}

	public bool HasRequireds()
	{
		bool result = false;
		extraDialogues.ForEach(ed =>
		{
			if (ed.required)
			{
				result = true;
			}
		});
		return result;
	}

    /// <summary>
    /// Exact negation of HasRequiredsNotViewed, so an empty list or one with no required entries
    /// gives true.
    /// </summary>
    public bool ViewedAllRequiredNPCExtraCharacters()
    {
        bool result = true;
        extraDialogues.ForEach(ed =>
        {
            if (ed.required)
            {
                if((ed.reusable) || (!ed.viewed))
                {
                    result = false;
                }
            }
        });
        return result;
    }
	
	public override void Complete()
	{
		base.Complete();
		
		// The completion dialogue below is launched only if the giver is found in the database.
		DB.Youtuber youtuber = ManagerSingleton<DataManager>.Get.db.Youtuber.GetByID(youtuberGiver);
        if (youtuber != null)
		{	
			if(addInteractionPoints)
			{
				// Friendship missions first mark the heart scene for the current relation level as
				// viewed, then commit the new level.
				if (missionType == MissionType.Friendship)
				{
					ManagerSingleton<DataManager>.Get.db.YoutuberHeartScene.HeartSceneViewed(youtuberGiver, youtuber.relation_level);
					youtuber.CommitNewRelationLevel();
				}
				youtuber.ApplySocialInteraction(SocialInteraction.CompleteMission, false);
			}

            if (completeDialogue != null)
				GameStateDialogue.LaunchDialogue(completeDialogue, youtuberGiver, false, null, true);
        }
	}
	
	public override void StartLogic(bool isNew = false)
	{
        // Uses non-short-circuit '&', but both operands are plain values, so the result is the
        // usual logical AND.
        if (startingDialogue != null & isNew)
            GameStateDialogue.LaunchDialogue(startingDialogue, youtuberGiver, false, null, true);
	}

    /// <summary>
    /// Restores viewed flags after load: each saved parameter with a positive value marks the entry
    /// whose NPC matches and whose dialogue graph name equals the stored item_id.
    /// </summary>
    public void InitMissionState()
    {
        List<DB.MissionStateParams> stateParams = ManagerSingleton<DataManager>.Get.db.MissionStateParams.FillByMission_Id(this.missionState.id);
        foreach (DB.MissionStateParams par in stateParams) {
			if(par.value > 0)
			{
				NPCMissionExtraCharacter ed = this.extraDialogues.Find(e => e.npc == par.youtuber && e.extraDialogue != null && e.extraDialogue.name == par.item_id);
				if(ed != null)
					ed.viewed = true;
			}
        }
    }
	
	/// <summary>
	/// Returns the first available entry for this NPC (unseen or reusable) whose quest item fits.
	/// With no item it matches an entry whose quest item prints as empty; with an item, the string
	/// forms must be equal. Calling it consumes the entry: it marks the entry viewed and stores
	/// value 1 under the dialogue's name.
	/// </summary>
	public DialogueGraph HasDialogueForMe(YoutuberID npc, ItemID item = null)
	{
		NPCMissionExtraCharacter extradiag = extraDialogues.Find(ed => { 
            if(ed.npc == npc)
			{
				if((!ed.viewed) || (ed.reusable))
				{
                    if (item == null && string.IsNullOrEmpty(ed.questItem.ToString()))
                    {
                        return true;
                    }
                    else if (item != null && item.ToString() == ed.questItem.ToString())
                    {
                        return true;
                    } else
                    {
                        return false;
                    }
				}
			}
			return false;
		});
		if(extradiag != null && extradiag.extraDialogue != null)
		{
			DB.MissionStateParams par = ManagerSingleton<DataManager>.Get.db.MissionStateParams.GetData(mp => mp.youtuber == npc && mp.item_id == extradiag.extraDialogue.name && mp.mission_id == this.missionState.id);
            if (par == null)
			{
				// A new record gets id 0 and is saved. An existing record only has its value set
				// in memory here.
				par = new DB.MissionStateParams();
				par.id = 0;
				par.mission_id = this.missionState.id;
				par.youtuber = npc;
				par.item_id = extradiag.extraDialogue.name;
				par.value = 1;
				ManagerSingleton<DataManager>.Get.db.MissionStateParams.Save(par);
			} else
			{
				par.value = 1;
			}
			extradiag.viewed = true;
			return extradiag.extraDialogue;
		}
        return null;
	}

    public bool HasRequiredItem(ItemID item)
    {
        // Uses the same availability and item test as GetYoutuberWhoRequiresItem, so these two
        // methods agree on the first part.
        if (extraDialogues.Find(ed => ((!ed.viewed) || (ed.reusable)) && (item != null && item.ToString() == ed.questItem.ToString())) != null)
        {
            return true;
        }

        // If no side entry wants the item, the mission's own item-value nodes are checked by
        // direct equality.
        List<ItemValueNode> iNodes = GetNodes<ItemValueNode>();
        if (iNodes != null && iNodes.Count > 0)
        {
            foreach (ItemValueNode iValue in iNodes)
            {
                if (iValue.value == item)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public YoutuberID GetYoutuberWhoRequiresItem(ItemID item)
    {
        NPCMissionExtraCharacter extra = extraDialogues.Find(ed => ((!ed.viewed) || (ed.reusable)) && (item != null && item.ToString() == ed.questItem.ToString()));
        if (extra != null)
        {
            return extra.npc;
        }
        
        // Callers get None when no available entry wants the item.
        return YoutuberID.None;
    }
}
