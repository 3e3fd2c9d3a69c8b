/*
 * Rolls a random hacker effect and clears it after a set number of in-game hours.
 * RecalculateHackerEffect picks the effect from per-level odds, stores it in the save game and
 * posts a social announcement. Hour events, subscribed in OnEnable and removed in OnDisable, call
 * CheckHackResolveTime, which ends the effect once its duration from the start of the day has
 * passed. Completing the final mission turns the effect off for good.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

using DB;
using MelroTia.Manager;

[Serializable]
public class HackersLeagueEffectsManager : IGameEventListener
{
    [NonSerialized]
    public HackerEffect currentHackerEffect;

    [SerializeField] private MissionLogic finalMission;

    [Serializable]
    public class YoutuberLevelHackerProbability
    {
        public YoutuberLevel level;
        public int hackOcurrenceEachDays;
    }
    [SerializeField] int hackOcurrenceEachDays_NoLevel;
    public List<YoutuberLevelHackerProbability> hackerProbabilities;

    [SerializeField] private TimeEvent hourEvent;
    [SerializeField] GenericEvent hackingEndedEvent;

    public void OnEnable()
    {
        if (hourEvent != null)
        {
            hourEvent.AddListener(this);
        }
    }

    public void OnDisable()
    {
        if (hourEvent != null)
        {
            hourEvent.RemoveListener(this);
        }
    }

    public void RecalculateHackerEffect()
    {
        currentHackerEffect = HackerEffect.None;
        // Once the final mission's last state is complete, no effect is rolled and None is saved.
        var finalFinalMissionState = ManagerSingleton<DataManager>.get.db.MissionState.GetLastByMission_Name(finalMission.name);
        if (finalFinalMissionState != null && finalFinalMissionState.complete)
        {
            ManagerSingleton<DataManager>.get.saveGame.hacker_effect = HackerEffect.None;
            return;
        }

        var levelProbability = hackerProbabilities.Find(hp => hp.level == ManagerSingleton<DataManager>.get.utubeChannel.youtuber_level);
        // Levels without an entry fall back to the no-level value.
        int hackOcurrenceEachDays = levelProbability != null ? levelProbability.hackOcurrenceEachDays : hackOcurrenceEachDays_NoLevel;
        // Random.Range with ints excludes the upper bound, so a value of 5 gives a 1-in-5 chance
        // on each recalculation.
        if ((levelProbability != null || hackOcurrenceEachDays > 0) && UnityEngine.Random.Range(0, hackOcurrenceEachDays) == 0)
        {
            // Picks one of the effect values 1 through 6; 0 is excluded.
            currentHackerEffect = (HackerEffect)UnityEngine.Random.Range(1, 7);
            ManagerSingleton<DataManager>.get.db.USocialPostDB.PostSelfie("_instalife_publication_hacker_attack", new List<string>(), YoutuberID.Alcaldesa, new List<TrendName>());
        }

        ManagerSingleton<DataManager>.get.saveGame.hacker_effect = currentHackerEffect;
        Debug.Log("HackerEffect = " + currentHackerEffect);
    }

    void CheckHackResolveTime(TimeEventData data)
    {
        if (currentHackerEffect != HackerEffect.None)
        {
            var returnTime = ManagerSingleton<DataManager>.get.db.HackingEffectsGameBalance.GetByID(currentHackerEffect);
            if (returnTime != null)
            {
                // A duration of -1 means the effect is never cleared here.
                if (returnTime.hours_hacking_lasts == -1) return;

                // Durations count from the hour the day starts: a start at 8 with 4 hours ends the
                // effect on the first hour tick at 12 or later.
                int hourTransmitionCompleted = ManagerSingleton<TimeManager>.get.HourDayStarts + returnTime.hours_hacking_lasts;

                bool isHackEnded = data.Time.Hour >= hourTransmitionCompleted;
                if (isHackEnded)
                {
                    // The tick at the hour the day ends does not clear the effect.
                    if (data.Time.Hour != ManagerSingleton<TimeManager>.get.HourDayEnds)
                    {
                        currentHackerEffect = HackerEffect.None;
                        ManagerSingleton<DataManager>.get.saveGame.hacker_effect = currentHackerEffect;
                        if (hackingEndedEvent != null)
                        {
                            hackingEndedEvent.Broadcast();
                        }
                    }
                }
            }
        }
    }

    public void OnBroadcast(GameEventData data)
    {
        // Only time data from the subscribed hour event is handled; anything else is ignored.
        if (data is TimeEventData timeEvent)
        {
            if (data.GetEvent() == hourEvent)
            {
                CheckHackResolveTime(timeEvent);
            }
        }
    }

    public string GetObjectName()
    {
        return "HackersLeagueEffectsManager";
    }
}
