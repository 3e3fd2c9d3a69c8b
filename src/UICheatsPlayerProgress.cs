/*
 * Builds a debug panel of player-progress cheats and provides button handlers that rewrite game
 * state held by the DataManager singleton. On Start, each CheatTemplate in the inspector array
 * spawns a box under the anchor. A Numeric template gets a numeric box wired to a "set" callback
 * and an "add" callback, both chosen by its cheat type; a Table template gets a table box. The
 * button methods regenerate channel audiences and ranking, reset talent points, challenges or
 * screenplay levels, and force a house upgrade by ending the day.
 */
using DB;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICheatsPlayerProgress : MonoBehaviour
{
    public UICheatsBoxNumeric numericCheat;
    public UICheatsBoxXlsModifier tableCheat;
    public Transform playerProgressAnchor;
    public CheatTemplate[] playerProgresscheats;
    /// <summary>
    /// Filled in Start with every spawned box; the shown code only adds to it.
    /// </summary>
    private List<UICheatsBoxBase> playerProgressList;
    public GameObject upgradeHouseLevelButton;
	#region Unity
	void Start()
    {
        playerProgressList = new List<UICheatsBoxBase>();

        // Templates whose templateType is neither Numeric nor Table are skipped and spawn nothing.
        for (int i = 0; i < playerProgresscheats.Length; i++)
        {
            if (playerProgresscheats[i].templateType == CheatTemplate.CheatTemplateType.Numeric)
            {
                var cheat = GameObject.Instantiate<UICheatsBoxNumeric>(numericCheat, playerProgressAnchor);
                // The label is the cheat type's enum name. For types the switches don't cover,
                // both callbacks come back null and are passed to InitCheat as they are.
                cheat.InitCheat(playerProgresscheats[i], playerProgresscheats[i].type.ToString(), GetNumericCheatChangeCallback(playerProgresscheats[i].type), GetNumericCheatAddCallback(playerProgresscheats[i].type));
                playerProgressList.Add(cheat);
            }
            else if (playerProgresscheats[i].templateType == CheatTemplate.CheatTemplateType.Table)
            {
                var cheat = GameObject.Instantiate<UICheatsBoxXlsModifier>(tableCheat, playerProgressAnchor);
                // Table boxes get the fixed title "Variable" and no callbacks.
                cheat.InitCheat(playerProgresscheats[i], "Variable");
                playerProgressList.Add(cheat);
            }
        }

        // HasNextLevel is read only here, so the button's visibility is not updated when
        // UpgradeHouseLevel later raises the level.
        upgradeHouseLevelButton.SetActive(ManagerSingleton<DataManager>.get.house.HasNextLevel);
    }
    /// <summary>
    /// Returns a callback that sets a resource to an absolute value. Followers and energy only
    /// offer relative changes, so their lambdas add the difference between target and current
    /// value. For example, 1200 followers with a target of 1000 becomes AddFollowers(-200). Targets
    /// for followers, tickets and talent points are truncated to int.
    /// </summary>
    private Action<float> GetNumericCheatChangeCallback(CheatTemplate.CheatType type)
    {
        switch (type)
        {
            case CheatTemplate.CheatType.Money:
                // Creating this method-group delegate reads the money instance once, whereas the
                // lambdas below look up the DataManager each time they run.
                return ManagerSingleton<DataManager>.get.money.SetMoney;
            case CheatTemplate.CheatType.Subs:
                return (float val) =>
                {
                    ManagerSingleton<DataManager>.get.utubeChannel.AddFollowers((int)val - ManagerSingleton<DataManager>.get.utubeChannel.followers);
                };
            case CheatTemplate.CheatType.Energy:
                return (float val) =>
                {
                    // Example: current energy 30 and target 80 gives ModifyEnergy(50, false).
                    ManagerSingleton<DataManager>.get.energy.ModifyEnergy(val - ManagerSingleton<DataManager>.get.energy.CurrentEnergy, false);
                };
            case CheatTemplate.CheatType.TubiTickets:
                return (float val) =>
                {
                    ManagerSingleton<DataManager>.get.tubiTicketsManager.SetTubiTickets((int)val);
                };
            case CheatTemplate.CheatType.TalenPoints:
                return (float val) =>
                {
                    ManagerSingleton<DataManager>.get.talentPoints.SetTalentPoints((int)val);
                };
            default:
                return null;
        }
    }
    /// <summary>
    /// Returns a callback that applies a relative amount directly. The int casts truncate toward
    /// zero, so 2.9 adds 2 and -2.9 adds -2.
    /// </summary>
    private Action<float> GetNumericCheatAddCallback(CheatTemplate.CheatType type)
    {
        switch (type)
        {
            case CheatTemplate.CheatType.Money:
                return ManagerSingleton<DataManager>.get.money.AddMoney;
            case CheatTemplate.CheatType.Subs:
                return (float val) =>
                    {
                        ManagerSingleton<DataManager>.get.utubeChannel.AddFollowers((int)val);
                    };
            case CheatTemplate.CheatType.Energy:
                return (float val) =>
                {
                    ManagerSingleton<DataManager>.get.energy.ModifyEnergy(val, false);
                };
            case CheatTemplate.CheatType.TubiTickets:
                return (float val) =>
                {
                    ManagerSingleton<DataManager>.get.tubiTicketsManager.AddTubiTickets((int)val);
                };
            case CheatTemplate.CheatType.TalenPoints:
                return (float val) =>
                {
                    ManagerSingleton<DataManager>.get.talentPoints.AddTalentPoints((int)val);
                };
            default:
                return null;
		}
    }

    #endregion

    #region Cheat Buttons
    /// <summary>
    /// Rebuilds followers, views and video counts for every channel not owned by the player,
    /// replays the daily AI once per elapsed day, then recomputes the ranking. Random-owner
    /// channels are consumed in generation order through the shared index, so channels_randoms
    /// needs at least as many entries as the sum of num_youtubers over all generations.
    /// </summary>
    public void RecalculateRanking()
    {
        List<Youtuber> youtubers = ManagerSingleton<DataManager>.get.db.Youtuber.FillData(y => y.is_youtuber && y.id != YoutuberID.you);

        List<Channel> channels_randoms = ManagerSingleton<DataManager>.get.db.Channel.FillByOwner(YoutuberID.Random);
        List<ChannelGeneration> generations = ManagerSingleton<DataManager>.get.db.ChannelGeneration.Fill();
        int index = 0;
        generations.ForEach((ChannelGeneration gen) =>
        {
            // Integer division: max_init_subs 1000 with 4 youtubers gives a step of 250.
            int subsStep = gen.max_init_subs / gen.num_youtubers;
            for (int f = 0; f < gen.num_youtubers; f++)
            {
                // Each channel gets the step minus a random cut of 5 to 29 percent (the int Range
                // excludes 30), multiplied by its 1-based position. With step 250 and a roll of
                // 10, the cut is 25, so the third channel gets (250-25)*3 = 675.
                int followers = (subsStep - (int)(subsStep * UnityEngine.Random.Range(5, 30) / 100f)) * (f + 1);
                Channel channel = channels_randoms[index];
                // GetVideos and GetViews run before the fields are overwritten, so they receive
                // the channel's previous counts alongside the new followers.
                int videos = ManagerSingleton<DataManager>.get.db.Channel.GetVideos(followers, channel.num_videos);
                int views = ManagerSingleton<DataManager>.get.db.Channel.GetViews(followers, channel.views);
                channel.followers = followers;
                channel.views = views;
                channel.num_videos = videos;
                index++;
            }
        });

        foreach (Youtuber youtuber in youtubers)
        {
            Channel channel = ManagerSingleton<DataManager>.get.db.Channel.GetByOwner(youtuber.id);
            // Initial followers are scaled by a float factor between 0.9 and 1.1 and truncated, so
            // 1000 becomes something from 900 to 1100.
            channel.followers = (int)(youtuber.InicialFollowers * UnityEngine.Random.Range(.9f, 1.1f));
            channel.num_videos = ManagerSingleton<DataManager>.get.db.Channel.GetVideos(channel.followers, channel.num_videos);
            channel.views = ManagerSingleton<DataManager>.get.db.Channel.GetViews(channel.followers, channel.views);
        }

        // The loop runs once for each whole unit of the time value, so a time of 12.7 replays 12
        // AI passes before the ranking is rebuilt.
        for (int i =0; i < (int)ManagerSingleton<TimeManager>.get.Time.Value; i++)
        {
            ManagerSingleton<DataManager>.get.db.Channel.ProcessDailyAI(false);
        }
        ManagerSingleton<DataManager>.get.db.Channel.RecalculateRanking();
    }

    public void ResetTalentPoints()
    {
        ManagerSingleton<DataManager>.get.talentPoints.ResetTalentPoints();
    }

    public void ResetChallenges()
    {
        ManagerSingleton<MissionManager>.get.ResetChallenges();
    }

    public void ResetTalentLevelSystem()
    {
        ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.MigrateScreenplayLevelToTier();
    }
    /// <summary>
    /// When a further level exists, writes it into both the upgrade flag and the saved house_level,
    /// then switches to the day-end state. At the last level it does nothing.
    /// </summary>
    public void UpgradeHouseLevel()
    {
        if (ManagerSingleton<DataManager>.get.house.HasNextLevel)
        {
            ManagerSingleton<DataManager>.get.HomeUpgradeFlag = ManagerSingleton<DataManager>.get.house.NextLevel;
            ManagerSingleton<DataManager>.get.saveGame.house_level = ManagerSingleton<DataManager>.get.house.NextLevel;
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateDayEnds");
        }
    }

    #endregion
}
