/*
 * Manages the player's relationships with story NPCs: contact lists, stepping relation levels up
 * or down, handling kick-out events, and broadcasting GameEvents for relation changes, heart
 * scenes and social interactions. A relation change goes through SocialRelationLevelChanged. That
 * method either applies it through ReallyChangedRelation (a popularity curve override and a change
 * broadcast), or, when the NPC has a heart scene or friendship quest at that level, reverts the
 * level and only announces that the scene was reached. Heart scenes can also be queued by
 * DelayHeartSceneActiation and applied together by ActivateDelayedHeartScenes. OnEnable and
 * OnDisable register and unregister this object with the two kick-out events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelroTia.Dialogues;
using UnityEngine;
using DB;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[Serializable]
public class SocialRelationsManager : IGameEventListener
{
    public ItemID key_item_collaborator;
    public ItemID key_item_invite_home;
    public ItemID key_item_kickout_home;
    public ItemID key_item_marriage;
    public ItemID key_item_delivery_mission;

    public SocialRelationLevel minLevelInviteHome;

    public DialogueGraph dialogueInviteHomeAccept;
    public DialogueGraph dialogueInviteHomeNotMe;
    public DialogueGraph dialogueInviteHomeNotEnoughRelation;
    public DialogueGraph dialogueInviteHomeAlreadyLiving;
    public DialogueGraph dialogueInviteHomeAcceptMarriage;
    public DialogueGraph dialogueInviteHomeNotMarry;
    public DialogueGraph dialogueInviteHomeAlreadyLivingWithMe;
    public DialogueGraph dialogueInviteHomeAlreadyLivingWithMeMarried;
    public DialogueGraph dialogueKickOutHome;
    public DialogueGraph dialogueEventGift;
    public DialogueGraph dialogueMissionGiftNotForMe;

    [SerializeField]
    GameEvent eventKickoutHomeConfirmed;
    [SerializeField]
    GameEvent eventKickoutHomeDiscarded;

    [SerializeField]
    SocialRelationEvent socialRelationChangedEvent;
    [SerializeField]
    SocialRelationEvent eventHeartSceneReached;
    [SerializeField]
    SocialRelationEvent eventHeartSceneViewed;
    [SerializeField]
    SocialInteractionEvent eventSocialInteraction;

    /// <summary>
    /// Three parallel lists: entry i in each describes the same queued heart scene. They are
    /// created lazily on first queueing.
    /// </summary>
    List<SocialRelationEvent> delayedHeartScenesEvents;
    List<DB.Youtuber> delayedHSYoutubers;
    List<SocialRelationLevel> delayedHSYoutuberRelationLevel;

    public List<DB.Youtuber> GetContactsList()
    {
        // Excludes the player, taken from DataManager.get.youtuber, and any youtuber that is not a
        // story NPC.
        return DataManager.get.db.Youtuber.FillData((o) => o.id != DataManager.get.youtuber.id && o.isStoryNPC);
    }

    public List<DB.Youtuber> GetContactsList(SocialRelationLevel minRelation)
    {
        List<DB.Youtuber> contacts = GetContactsList();
        // Relies on the ordering of SocialRelationLevel values: anyone below minRelation is
        // removed.
        contacts.RemoveAll((x) => x.relation_level < minRelation);
        return contacts;
    }

    public DB.Youtuber GetFavouriteYoutuber()
    {
        // Sorted by relation_level descending, so element 0 has the strongest relation. None, you
        // and Random are excluded, and null is returned when no one remains.
        List<DB.Youtuber> youtubersByRelation = DataManager.get.db.Youtuber.FillData((x) => (x.id != YoutuberID.None) && (x.id != YoutuberID.you) && (x.id != YoutuberID.Random) && x.isStoryNPC, (a, b) => b.relation_level.CompareTo(a.relation_level)).ToList();
        if (youtubersByRelation.Count > 0)
        {
            return youtubersByRelation[0];
        }
        return null;
    }

    public void ModifyRelation(YoutuberID youtuberId, bool upgradeRelation, bool activateHSNextDay = false)
    {
        DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(youtuberId);
        if (youtuber != null)
        {
            List<SocialRelationLevels> relationLevels = DataManager.get.db.SocialRelationLevels.Fill();
            // The level's position in the SocialRelationLevels table defines its order. If the
            // current level is not found, the index is -1: an upgrade then moves to row 0 and a
            // downgrade does nothing.
            int index = relationLevels.FindIndex(0,relationLevels.Count,(DB.SocialRelationLevels o) => { return o.relation_type == youtuber.relation_level; });
            if (upgradeRelation)
            {
                if (index < relationLevels.Count - 1)
                {
                    youtuber.ModifyRelationLevel(relationLevels[index + 1].relation_type,activateHSNextDay);
                    // Relation points reset to the new level's minimum, whatever the youtuber had
                    // before. At the top or bottom row, nothing changes. Downgrades do not pass
                    // activateHSNextDay.
                    youtuber.relation_points = relationLevels[index + 1].relation_points_min;
                }
            }
            else
            {
                if (index > 0)
                {
                    youtuber.ModifyRelationLevel(relationLevels[index - 1].relation_type);
                    youtuber.relation_points = relationLevels[index - 1].relation_points_min;
                }
            }
        }
    }

    //GAME EVENT LISTENER

    public void OnBroadcast(GameEventData data)
    {
        if(data != null)
        {
            // Only handled when a companion is set. The previous level is captured before the drop
            // to Hater, so the change notification carries the correct old level. The companion
            // then stops living with the player.
            if(data.GetEvent() == eventKickoutHomeConfirmed && DataManager.get.saveGame.home_companion != YoutuberID.None)
            {
                DB.Youtuber selectedNPC = DataManager.get.db.Youtuber.GetByID(DataManager.get.saveGame.home_companion);
                selectedNPC.ApplySocialInteraction(SocialInteraction.KickoutConfirmed, false);
                SocialRelationLevel previous = selectedNPC.relation_level;
                selectedNPC.ModifyRelationLevel(SocialRelationLevel.Hater);
                SocialRelationLevelChanged(selectedNPC.id, previous, SocialRelationLevel.Hater);
                selectedNPC.living_with_player = false;
            }
            if(data.GetEvent() == eventKickoutHomeDiscarded)
            {
                // A discarded kick-out only records the interaction; the relation level is left
                // unchanged.
                DB.Youtuber discardedNPC = DataManager.get.db.Youtuber.GetByID(DataManager.get.saveGame.home_companion);
                discardedNPC.ApplySocialInteraction(SocialInteraction.KickoutDiscarded, false);
            }
        }
    }

    public void ReallyChangedRelation(YoutuberID id, SocialRelationLevel previousRelationLevel, SocialRelationLevel relation_level)
    {
        DB.SocialRelationLevels relationLvlData = DataManager.get.db.SocialRelationLevels.GetByRelation_Type(relation_level);
        // Only levels that define a forced_popularity_curve override the character's trend
        // variation, which UpdateVariation(true) then applies.
        if(relationLvlData != null && !string.IsNullOrEmpty(relationLvlData.forced_popularity_curve))
        {
            DB.TrendData trendData = DataManager.get.db.TrendData.GetByCharacter(id);
            if(trendData != null)
            {
                trendData.GetVariation().forced_popularity_curve = relationLvlData.forced_popularity_curve;
                trendData.UpdateVariation(true);
            }
        }
        
        if(socialRelationChangedEvent != null)
        {
            // The data is set on the shared event object before Broadcast, so listeners have to
            // read it while handling the broadcast.
            socialRelationChangedEvent.data = new SocialRelationEventData() { 
                previousRelation = previousRelationLevel,
                newRelation = relation_level,
                youtuber = id
            };
            socialRelationChangedEvent.Broadcast();
        }
    }

    public void SocialRelationLevelChanged(YoutuberID id, SocialRelationLevel previousRelationLevel, SocialRelationLevel relation_level)
    {
        // Defaults to applying the change. It is suppressed only when the NPC's
        // StoryNPCHeartScenes reports a HeartScene or FriendshipQuest and the youtuber's DB row
        // exists. Other non-None types still broadcast the reached event and apply the change.
        bool reallyChangedRelation = true;
        StoryNPCController storyNPC = NPCManager.get.GetStoryNPCByID(id);
        if (storyNPC != null)
        {
            StoryNPCHeartScenes heartScenes = storyNPC.GetComponent<StoryNPCHeartScenes>();
            if (heartScenes != null)
            {
                HeartSceneType heartSceneType = heartScenes.SocialLevelReached(id, relation_level);
                if (heartSceneType != HeartSceneType.None)
                {
                    if (heartSceneType == HeartSceneType.HeartScene || heartSceneType == HeartSceneType.FriendshipQuest)
                    {
                        //Heart scene or dialogue (as part of heart scene)
                        //Wait to change relation until HS activation. DialogueSceneController will launch the HS
                        DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(id);
                        if(youtuber != null)
                        {
                            // Reverting keeps the old level until the heart scene actually runs.
                            youtuber.RevertNewRelationLevel(previousRelationLevel);
                            reallyChangedRelation = false;
                        }
                    }

                    if (eventHeartSceneReached != null)
                    {
                        eventHeartSceneReached.data = new SocialRelationEventData()
                        {
                            previousRelation = previousRelationLevel,
                            newRelation = relation_level,
                            youtuber = id
                        };
                        eventHeartSceneReached.Broadcast();
                    }
                }
            }
        }

        if (reallyChangedRelation)
            ReallyChangedRelation(id, previousRelationLevel, relation_level);
    }

    public void DelayHeartSceneActiation(YoutuberID id, SocialRelationLevel relationLevel)
    {
        if(delayedHeartScenesEvents == null)
        {
            delayedHeartScenesEvents = new List<SocialRelationEvent>();
        }
        if(delayedHSYoutuberRelationLevel == null)
        {
            delayedHSYoutuberRelationLevel = new List<SocialRelationLevel>();
        }
        if(delayedHSYoutubers == null)
        {
            delayedHSYoutubers = new List<DB.Youtuber>();
        }
        // Every call appends to all three lists, keeping their indices aligned. The same
        // eventHeartSceneReached object is stored each time.
        delayedHeartScenesEvents.Add(eventHeartSceneReached);
        delayedHSYoutubers.Add(DataManager.get.db.Youtuber.GetByID(id));
        delayedHSYoutuberRelationLevel.Add(relationLevel);
    }

    public void ActivateDelayedHeartScenes() 
    { 
        if(delayedHeartScenesEvents == null)
        {
            return;
        }
        for (int i = 0; i < delayedHeartScenesEvents.Count; i++)
        {
            // The previous level is read just before applying, so the event data reflects the
            // state at activation rather than at queueing.
            SocialRelationLevel previousRelationLevel = delayedHSYoutubers[i].relation_level;
            delayedHSYoutubers[i].ModifyRelationLevel(delayedHSYoutuberRelationLevel[i]);
            delayedHeartScenesEvents[i].data = new SocialRelationEventData()
            {
                previousRelation = previousRelationLevel,
                newRelation = delayedHSYoutuberRelationLevel[i],
                youtuber = delayedHSYoutubers[i].id
            };
            // All entries share one event object, so its data is overwritten on each iteration and
            // each broadcast carries only its own entry.
            delayedHeartScenesEvents[i].Broadcast();
        }
        // Cleared after the loop, so each queued scene fires exactly once.
        delayedHeartScenesEvents.Clear();
        delayedHSYoutubers.Clear();
        delayedHSYoutuberRelationLevel.Clear();
    }

	public void SendSocialInteractionEvent(YoutuberID youtuber, SocialInteraction interaction)
	{
		// Skipped when the event is not assigned.
		if (eventSocialInteraction != null)
        {
            eventSocialInteraction.data = new SocialInteractionEventData() {
                youtuberID = youtuber,
                socialInteraction = interaction
            };
            eventSocialInteraction.Broadcast();
        }
	}

	//GAME EVENT LISTENER

	public string GetObjectName()
    {
        return "SocialRelationsManager";
    }

    public void OnEnable()
    {
        // Unassigned events are skipped. OnDisable must mirror these registrations so the listener
        // is removed.
        if (eventKickoutHomeConfirmed != null)
        {
            eventKickoutHomeConfirmed.AddListener(this);
        }
        if (eventKickoutHomeDiscarded != null)
        {
            eventKickoutHomeDiscarded.AddListener(this);
        }
    }

    public void OnDisable()
    {
        if (eventKickoutHomeConfirmed != null)
        {
            eventKickoutHomeConfirmed.RemoveListener(this);
        }
        if (eventKickoutHomeDiscarded != null)
        {
            eventKickoutHomeDiscarded.RemoveListener(this);
        }
    }
}
