/*
 * Maps this NPC's social relation levels to configured heart-scene rewards and hands them out when
 * a level is reached. SocialLevelReached finds the entry whose level matches and runs its
 * SceneReached. That method only acts when the database's ReachedHeartScene accepts the youtuber
 * and level. It then branches on sceneType to give an item, unlock a reaction, discover a
 * screenplay, open the dance unlock game state or add a friendship mission. LaunchMission and
 * IsNextTalkFriendshipQuest look up the same entry to decide whether a friendship mission can
 * start. GetSocialRelationLevels reports which levels grant a given scene type.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class StoryNPCHeartScenes : MonoBehaviour
{
    [Serializable]
    public class StoryNPCHeartSceneData
    {
        public SocialRelationLevel level;
        public HeartSceneType sceneType;
        public ItemID rewardItem;
        public ItemID rewardItem_Masc;
        public bool sendWithNote;
        public LocaleKey titleMessage;
        public LocaleKey noteMessage;

        // Reaction type
        public Reaction reactionReward;

        // Screenplay type
        public Screenplay screenplayReward;

        // Dance type
        public DanceID danceReward;

        // FriendShipQuest type
        public NPCMissionLogic quest;

        public bool sendInstalife;
        public LocaleKey instalifeMessage;
        public YoutuberID instalifeSender;
        public SceneType dateSceneTeleport;

        /// <summary>
        /// Nothing happens unless ReachedHeartScene returns true. A sceneType with no branch below,
        /// such as HeartScene, gets only the private message at the end of this method.
        /// </summary>
        public void SceneReached(YoutuberID youtuber)
        {
            if (ManagerSingleton<DataManager>.Instance.db.YoutuberHeartScene.ReachedHeartScene(youtuber, level))
            {
                if (sceneType == HeartSceneType.ItemReward)
                {
                    // The item is looked up by the string form of rewardItem. If no data is found
                    // the whole reward is dropped, including any instalife message, because the
                    // final message block excludes ItemReward.
                    ItemData _data = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(rewardItem.ToString());

                    if (_data == null)
                    {
                        return;
                    }

                    ItemID _id = rewardItem;
                    // For body-part items a male player gets rewardItem_Masc instead. Any other
                    // player gets the item only when its sex field is 2 or 3; otherwise the method
                    // returns with no item and no message.
                    if (BodyPart.IsBodyPart(_data.type))
                    {
                        if (ManagerSingleton<DataManager>.Instance.youtuber.sex == ESex.Male)
                        {
                            _id = rewardItem_Masc;
                        }
                        else if (_data.sex != 2 && _data.sex != 3)
                        {
                            return;
                        }
                    }

                    // The prefab loads through a callback, so the item, note and message are
                    // applied only once it arrives. A null item skips all of them and leaves both
                    // send flags set.
                    DB.Inventory.LoadItemPrefab(_id, (item) =>
                    {
                        if (item != null)
                        {
                            // Adds one copy to the Ordered space and then marks its obsolescence
                            // in that same space.
                            ManagerSingleton<DataManager>.Instance.inventory.AddItem(item, 1, InventorySpace.Ordered);
                            ManagerSingleton<DataManager>.Instance.inventory.SetObsolescence(item, InventorySpace.Ordered);
                            if (sendWithNote)
                            {
                                string _title = titleMessage.key;
                                // An empty title falls back to the initial_name of
                                // instalifeSender, not of the NPC passed to SceneReached.
                                if (string.IsNullOrEmpty(_title))
                                {
                                    //Use header as sender
                                    _title = ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(instalifeSender).initial_name;
                                }

                                ManagerSingleton<DataManager>.Instance.inventory.SetMessageToSentItem(item.id.ToString(), noteMessage.key, _title);
                                // Clearing the flag on this entry stops a second note if
                                // SceneReached runs for it again.
                                sendWithNote = false;
                            }

                            if (sendInstalife)
                            {
                                // For item rewards the instalife text is attached to the sent item
                                // under the sender's name, not posted as a private message. If the
                                // sender is not found, no message is attached, but the flag is
                                // still cleared.
                                DB.Youtuber _y = ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(instalifeSender);
                                if (_y != null)
                                {
                                    ManagerSingleton<DataManager>.Instance.inventory.SetMessageToSentItem(item.id.ToString(), instalifeMessage.key, _y.name);
                                }

                                sendInstalife = false;
                            }
                        }
                    });
                }
                else if (sceneType == HeartSceneType.ReactionReward)
                {
                    // The reaction is unlocked only once. Two notifications are queued: a
                    // ReactionObtained one with no expiry, and a NotificationApp one that points
                    // at the reactions deck state and expires one time unit after the current
                    // time.
                    if (reactionReward != null && !ManagerSingleton<DataManager>.Instance.db.ReactionUnlocked.IsUnlocked(reactionReward.name))
                    {
                        //As another resources were given and this reaction has been picked up when the other reactions were discovered,
                        //we discover it when the friendship level is reached. A discover (and a notification) will appear.
                        ManagerSingleton<DataManager>.Instance.db.ReactionUnlocked.UnlockReaction(reactionReward);
                        ManagerSingleton<NotificationManager>.Instance.AddNotification(new Notification() { expiry_date = 0, extra_data = reactionReward.name, notification_queue = NotificationQueueType.ReactionObtained, text = "" }, true);
                        ManagerSingleton<NotificationManager>.Instance.AddNotification(new Notification() { expiry_date = ManagerSingleton<TimeManager>.Instance.Time.Value + 1f, extra_data = string.Empty, notification_queue = NotificationQueueType.NotificationApp, param1 = "GameStateUIReactionsDeck", text = "" }, true);
                    }
                }
                else if (sceneType == HeartSceneType.ScreenplayReward)
                {
                    if (screenplayReward != null)
                    {
                        ManagerSingleton<DataManager>.Instance.db.ScreenplayDiscovery.Discover(screenplayReward.name);
                    }
                }
                else if (sceneType == HeartSceneType.DanceReward)
                {
                    // The dance and the giver are written into the state before ChangeGameState,
                    // so the state has them when it becomes active.
                    GameStateUnlockDance _gs = ManagerSingleton<GameStateManager>.Instance.GetGameState<GameStateUnlockDance>("GameStateUnlockDance");
                    _gs.danceID = danceReward;
                    _gs.youtuberGiver = youtuber;
                    ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateUnlockDance");
                }
                else if (sceneType == HeartSceneType.FriendshipQuest)
                {
                    //Launch Heart Scene after the friendship quest has been completed.
                    if (quest.startingDialogue == null)
                    {
                        // With no starting dialogue, the heart scene is marked viewed right away
                        // and the quest is added as a mission. When a starting dialogue is set,
                        // this branch does nothing.
                        ManagerSingleton<DataManager>.Instance.db.YoutuberHeartScene.HeartSceneViewed(youtuber, level);
                        ManagerSingleton<MissionManager>.Instance.AddMission(quest);
                    }
                }

                //Check sendinstalife, so it does not send twice the message.
                if(sendInstalife && sceneType != HeartSceneType.FriendshipQuest && sceneType != HeartSceneType.ItemReward)
                {
                    // HeartScene entries post the message at end of day with the date scene
                    // teleport. Reaction, screenplay and dance entries post it immediately. This
                    // path does not clear sendInstalife.
                    if (sceneType == HeartSceneType.HeartScene)
                    {
                        ManagerSingleton<DataManager>.Instance.db.USocialPostDB.PostPrivateMessageEndDay(instalifeMessage.key, instalifeMessage.parameters, instalifeSender, youtuber, dateSceneTeleport);
                    }
                    else
                    {
                        ManagerSingleton<DataManager>.Instance.db.USocialPostDB.PostPrivateMessage(instalifeMessage.key, instalifeMessage.parameters, instalifeSender);
                    }
                }
            }
        }
    }

    /// <summary>
    /// List.Find returns the first entry with a matching level, so if two entries share a level,
    /// only the first one is ever used.
    /// </summary>
    public List<StoryNPCHeartSceneData> heartScenes;

    /// <summary>
    /// Returns true only when the entry for this level is a FriendshipQuest and the NPC has no open
    /// mission. Only then is the quest added.
    /// </summary>
    public bool LaunchMission(YoutuberID youtuber, SocialRelationLevel level)
    {
        StoryNPCHeartSceneData _data = heartScenes.Find((StoryNPCHeartSceneData hs) => hs.level == level);

        if (_data != null && _data.sceneType == HeartSceneType.FriendshipQuest)
        {
            if (ManagerSingleton<MissionManager>.Instance.GetOpenMissionFromNPC(youtuber) == null)
            {
                //Launch Friendship Mission if corresponds
                ManagerSingleton<MissionManager>.Instance.AddMission(_data.quest);
                return true;
            }
        }

        return false;
    }

    public bool IsNextTalkFriendshipQuest(YoutuberID youtuber, SocialRelationLevel level)
    {
        // With no MissionManager instance, this reports false instead of failing on the lookup
        // below.
        if(ManagerSingleton<MissionManager>.Instance == null) { return false; }

        StoryNPCHeartSceneData _data = heartScenes.Find((StoryNPCHeartSceneData hs) => hs.level == level);
        return (_data != null && _data.sceneType == HeartSceneType.FriendshipQuest && ManagerSingleton<MissionManager>.Instance.GetOpenMissionFromNPC(youtuber) == null);
    }

    /// <summary>
    /// Returns the matched entry's sceneType even when SceneReached did nothing because the level
    /// was already handled. Returns None when no entry has this level.
    /// </summary>
    public HeartSceneType SocialLevelReached(YoutuberID youtuber, SocialRelationLevel level)
    {
        StoryNPCHeartSceneData _data = heartScenes.Find((StoryNPCHeartSceneData hs) => hs.level == level);
        if (_data != null)
        {
            _data.SceneReached(youtuber);
            return _data.sceneType;
        }

        return HeartSceneType.None;
    }

    /// <summary>
    /// Returns the relation level that we will get the specified heart scene type.
    /// </summary>
    public List<SocialRelationLevel> GetSocialRelationLevels(HeartSceneType type)
    {
        List<SocialRelationLevel> _socialLevels = new List<SocialRelationLevel>();

        // Null entries are skipped. An entry counts only if its type matches and that type's
        // reward field is set, and HeartScene entries always count. For example, two DanceReward
        // entries, one with DanceID.None and one with a real dance, yield just the second entry's
        // level.
        for (int i = 0; i < heartScenes.Count; i++)
        {
            if (heartScenes[i] != null)
            {
                if (heartScenes[i].sceneType == type)
                {
                    // Store the social level of interest
                    if (type == HeartSceneType.DanceReward && heartScenes[i].danceReward != DanceID.None)
                    {
                        _socialLevels.Add(heartScenes[i].level);
                    }
                    else if (type == HeartSceneType.FriendshipQuest && heartScenes[i].quest != null)
                    {
                        _socialLevels.Add(heartScenes[i].level);
                    }
                    else if(type == HeartSceneType.HeartScene)
                    {
                        _socialLevels.Add(heartScenes[i].level);
                    }
                    else if (type == HeartSceneType.ItemReward && heartScenes[i].rewardItem != null && !string.IsNullOrEmpty(heartScenes[i].rewardItem.ToString()))
                    {
                        // An ItemReward entry needs a non-null rewardItem whose string form is not
                        // empty.
                        _socialLevels.Add(heartScenes[i].level);
                    }
                    else if (type == HeartSceneType.ReactionReward && heartScenes[i].reactionReward != null)
                    {
                        _socialLevels.Add(heartScenes[i].level);
                    }
                    else if (type == HeartSceneType.ScreenplayReward && heartScenes[i].screenplayReward != null)
                    {
                        _socialLevels.Add(heartScenes[i].level);
                    }
                }
            }
        }
        // Order follows the list, and an empty list means no entry grants this type.
        return _socialLevels;
    }
}
