/*
 * Configures which talent story line starts at a given game time, and resets, queries and launches
 * it through MissionManager and the DataManager database. GetNewActiveTalentData is given a game
 * time: if a calendar window opens at that time, it walks the current language's talent sequence
 * and returns the first TalentData whose missions are neither underway nor finished.
 * TalentData.Start wipes its missions' progress through Reset and then creates its launcher.
 * Unlock checks read the latest saved state of a talent's last mission, and two private maps
 * translate between YoutuberID and ETalent, folding several IDs into one talent.
 */
using Cinemachine;
using DB;
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;

namespace MelroTia
{
    [CreateAssetMenu(fileName = "TalentSettings", menuName = "Settings/Talent settings")]
    public class TalentSettings : ScriptableObject
    {
        /// <summary>
        /// Talent priority order for one language. Language is matched exactly against the current
        /// language.
        /// </summary>
        [Serializable]
        public class SequenceData
        {
            public string Language = null;
            public ETalent[] Sequence = new ETalent[0];
        }
        [Serializable]
        public class TalentMissionCalendar
        {
            public TimeFrame AvailableFrame = null;

            // Controls if it's available to gamedatetime and not available on previous time
            public bool IsFirstTimeAvailable(GameDateTime gdt)
            {
                // The previous moment is one unit earlier, clamped at 0. A value of 10 is compared
                // against 9; at 0 both moments are 0, so the result is false.
                GameDateTime prevGdt = new GameDateTime(Mathf.Clamp(gdt.Value - 1, 0, gdt.Value));
                return AvailableFrame.IsActiveIn(gdt) && !AvailableFrame.IsActiveIn(prevGdt);
            }
        }
        [Serializable]
        public class TalentData
        {
            public static bool ValidateId(ETalent id) { return id != ETalent.None; }
            public static bool ValidateLauncher(CysaniaConfig launcher) { return launcher != null; }
            /// <summary>
            /// Missions must be non-empty, because the first and last entries are indexed.
            /// </summary>
            public static bool IsValid(TalentData data)
            {
                if (data == null
                    || !ValidateId(data.Id)
                    || !ValidateLauncher(data.Launcher))
                {
                    return false;
                }

                // Rejected if the line is finished, meaning its last mission is complete.
                if (MissionManager.get.IsCompletedMission(data.Missions[data.Missions.Length - 1].name))
                {
                    return false;
                }
                // Rejected if the line is underway or done, meaning its first mission is active or
                // complete.
                if (MissionManager.get.IsActiveMission(data.Missions[0].name)
                    || MissionManager.get.IsCompletedMission(data.Missions[0].name))
                {
                    return false;
                }
                return true;
            }
            public ETalent Id = 0;
            public CysaniaConfig Launcher = null;
            public TalentMissionLogic[] Missions = new TalentMissionLogic[0];

			/// <summary>
			/// Erases all progress on this talent's missions. It only acts when the launcher's name
			/// contains a code part.
			/// </summary>
			public void Reset()
            {
                string codeName = string.Empty;
                // The code is any '_'-separated part of two characters whose second character is a
                // digit, and the last such part wins. For example, "X_B4_Y" gives "B4".
                string[] launcherParams = Launcher.name.Split('_');
				for (int i = 0; i < launcherParams.Length; i++)
				{
					if (launcherParams[i].Length == 2)
                    {
                        int result;
                        if (int.TryParse(launcherParams[i][1].ToString(), out result))
                        {
                            codeName = launcherParams[i];
                        }
					}
				}

				if (!string.IsNullOrEmpty(codeName) && !string.IsNullOrWhiteSpace(codeName))
				{
					List<MissionLogic> missionsOpened = MissionManager.get.GetOpenedMissions(MissionType.Secondary);
					for (int i = 0; i < Missions.Length; i++)
					{
						// An opened secondary mission of the same name is finished first, and also
						// dropped from the local list.
						MissionLogic activeMission = missionsOpened.Find(x => x.name.CompareTo(Missions[i].name) == 0);
						if (activeMission != null)
						{
                            MissionManager.get.FinishMission(activeMission);
							missionsOpened.Remove(activeMission);
                        }

						// Parameters are deleted through their state ids, so they must go before
						// the states themselves. Variables whose id contains the mission name go
						// afterwards.
						List<DB.MissionState> ms = DataManager.get.db.MissionState.FillByMission_Name(Missions[i].name);
						for (int j = 0; j < ms.Count; j++)
						{
							DataManager.get.db.MissionStateParams.DeleteData(x => x.mission_id == ms[j].id);
						}
						DataManager.get.db.MissionState.DeleteData(x => x.mission_name.CompareTo(Missions[i].name) == 0);
						DataManager.get.db.Variable.DeleteData(x => x.id.Contains(Missions[i].name));
					}
					// Finally, any variable whose id contains "_" + code + "_" is removed.
					DataManager.get.db.Variable.DeleteData(x => x.id.Contains("_" + codeName + "_"));
				}
            }

			/// <summary>
			/// True only when the latest saved state of the last mission exists and is complete.
			/// Missions must be non-empty.
			/// </summary>
			public bool IsUnlocked()
            {
                DB.MissionState lastMission = DataManager.get.db.MissionState.GetLastByMission_Name(Missions[Missions.Length - 1].name);
				if (lastMission != null && lastMission.complete)
				{
					return true;
				}
				return false;
            }

            /// <summary>
            /// Always resets before creating the launcher, so the line restarts from a blank state.
            /// </summary>
            public void Start()
            {
                Reset();

				CysaniaConfig.CreateCysania(Launcher);
			}
        }

        public TalentSettings.SequenceData[] Sequences;

        public TalentMissionCalendar[] Calendars = new TalentMissionCalendar[0];
        public TalentData[] TalentsData = new TalentData[0];

        /// <summary>
        /// Returns null when no calendar window opens at this time, or when no sequence entry has
        /// valid data. When several entries share an Id, only the first is considered.
        /// </summary>
        public TalentData GetNewActiveTalentData(GameDateTime time)
        {
            ETalent[] talentList = GetActivePreferredTalentList(time);
            if (0 < talentList.Length)
            {
                List<TalentData> availableData = new List<TalentData>(TalentsData);
                for (int i = 0; i < talentList.Length; i++)
                {
                    TalentData data = availableData.Find(t => t.Id == talentList[i]);
                    if (data != null
                        // If all its missions have not been done
                        && TalentData.IsValid(data))
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Several IDs fold into one talent; an unlisted ID gives None.
        /// </summary>
        private ETalent YoutuberIDToETalent(YoutuberID youtuberID)
        {
            ETalent talent = ETalent.None;

            switch (youtuberID)
            {
                case YoutuberID.Paluten:
                case YoutuberID.GLP:
                    talent = ETalent.Paluten;
                    break;
                case YoutuberID.PewDiePie:
                    talent = ETalent.PewDiePie;
                    break;
                case YoutuberID.Laurenz:
                    talent = ETalent.Laurenz;
                    break;
                case YoutuberID.Crainer:
                    talent = ETalent.Crainer;
                    break;
                case YoutuberID.Inoxtag:
                    talent = ETalent.Inoxtag;
                    break;
                case YoutuberID.Willyrex:
                case YoutuberID.Fargan:
                case YoutuberID.Vegetta:
                case YoutuberID.Rubius:
                    talent = ETalent.Spaniards;
                    break;
                default:
                    break;
            }

            return talent;
        }

        /// <summary>
        /// The reverse map, which expands a grouped talent into all of its IDs. None or an unlisted
        /// talent gives an empty list.
        /// </summary>
        private List<YoutuberID> ETalentToYoutuberID(ETalent talent)
        {
            List<YoutuberID> youtubers = new List<YoutuberID>();
            switch (talent)
            {
                case ETalent.Crainer:
                    youtubers.Add(YoutuberID.Crainer);
                    break;
                case ETalent.Inoxtag:
                    youtubers.Add(YoutuberID.Inoxtag);
                    break;
                case ETalent.Laurenz:
                    youtubers.Add(YoutuberID.Laurenz);
                    break;
                case ETalent.Paluten:
                    youtubers.Add(YoutuberID.Paluten);
                    youtubers.Add(YoutuberID.GLP);
                    break;
                case ETalent.PewDiePie:
                    youtubers.Add(YoutuberID.PewDiePie);
                    break;
                case ETalent.Spaniards:
                    youtubers.Add(YoutuberID.Willyrex);
                    youtubers.Add(YoutuberID.Fargan);
                    youtubers.Add(YoutuberID.Vegetta);
                    youtubers.Add(YoutuberID.Rubius);
                    break;
                default:
                    break;
            }

            return youtubers;
        }

        /// <summary>
        /// True if any entry with the mapped talent is unlocked. An ID that maps to None is always
        /// false.
        /// </summary>
        public bool IsTalentUnlocked(YoutuberID talentID)
        {
            ETalent talent = YoutuberIDToETalent(talentID);
            if (talent != ETalent.None)
            {
                for (int i = 0; i < TalentsData.Length; i++)
                {
                    if(TalentsData[i].Id == talent && TalentsData[i].IsUnlocked())
                    {
                        return true;
                    }
                }
            }    
            return false;
        }

        /// <summary>
        /// IDs are appended per unlocked entry, so two entries sharing an Id add duplicates.
        /// </summary>
        public List<YoutuberID> GetUnlockedTalentsID()
        {
            List<YoutuberID> youtubers = new List<YoutuberID>();
            for (int i = 0; i < TalentsData.Length; i++)
            {
                if (TalentsData[i].IsUnlocked())
                {
                    List<YoutuberID> subYoutubers = ETalentToYoutuberID(TalentsData[i].Id);
                    youtubers.AddRange(subYoutubers);
                }
            }

            return youtubers;
        }

        ETalent[] GetActiveSequence()
        {
            ETalent[] sequence = new ETalent[0];
            // The first sequence whose language matches exactly wins.
            for (int i = 0; i < Sequences.Length; i++)
            {
                if (Sequences[i].Language != null
                    && Sequences[i].Language.CompareTo(LocaleManager.currentLanguage) == 0)
                {
                    sequence = Sequences[i].Sequence;
                    break;
                }
            }

            // Falls back to the first sequence when no language matches or the matched sequence is
            // empty. With no sequences at all, the result is empty.
            if (sequence.Length == 0 && Sequences.Length != 0)
            {
                // Default behaviour is get the first sequence
                sequence = Sequences[0].Sequence;
            }
            return sequence;
        }

        /// <summary>
        /// The whole sequence is returned if any calendar opens at this time, otherwise an empty
        /// array.
        /// </summary>
        ETalent[] GetActivePreferredTalentList(GameDateTime time)
        {
            ETalent[] activeSequence = GetActiveSequence();

            for (int i = 0; i < Calendars.Length; i++)
            {
                if (Calendars[i].IsFirstTimeAvailable(time))
                {
                    return activeSequence;
                }
          
            }
            return new ETalent[0];
        }
    }
}
