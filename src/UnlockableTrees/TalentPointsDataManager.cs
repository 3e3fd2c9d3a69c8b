/*
 * Keeps talent points, used points, star progress and the star threshold factor in the current
 * save game. Setting, adding and spending points clamp them to the range from 0 to
 * m_maxTalentPoints, and all three except SetForcedTalentPoints broadcast a change event.
 * UpdateTalentPoints turns earned level points into stars and turns each full threshold of stars
 * into one talent point. After any level-up it raises the threshold. MigratetalentPoints sets
 * points from a power curve over the game day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnlockableTrees
{
    [Serializable]
    public class TalentPointsDataManager
    {
        /// <summary>
        /// The default of float.MaxValue means there is in effect no upper limit unless another
        /// value is set in the inspector.
        /// </summary>
        [SerializeField] float m_maxTalentPoints = float.MaxValue;

        public GenericEvent talentPointsChangedEvent;

        public int TotalTalentPoints
        {
            get
            {
                // The current point count is truncated before the used count is added; for
                // example, 3.7 current and 5 used gives 8.
                return (int)ManagerSingleton<DataManager>.get.saveGame.current_talent_points + ManagerSingleton<DataManager>.get.saveGame.used_talent_points;
            }
        }

        public int CurrentStarsValue
        {
            get
            {
                return ManagerSingleton<DataManager>.get.saveGame.current_talent_stars;

            }
            private set
            {
                ManagerSingleton<DataManager>.get.saveGame.current_talent_stars = value;
            }
        }

        /// <summary>
        /// Kept in memory only; UpdateTalentPoints sets it to the star count from before the
        /// update.
        /// </summary>
        public int LastStarsValue
        {
            get; private set;
        }

        public float NextAmountRealFactor
        {
            get
            {
                return ManagerSingleton<DataManager>.get.saveGame.current_talent_points_factor;
            }

            private set
            {
                ManagerSingleton<DataManager>.get.saveGame.current_talent_points_factor = value;
            }
        }

        /// <summary>
        /// Truncates the stored factor; for example, a factor of 2.7 gives a threshold of 2 stars.
        /// </summary>
        public int NextAmountInt
        {
            get
            {
                return (int)ManagerSingleton<DataManager>.get.saveGame.current_talent_points_factor;
            }
        }

        public void Init()
        {
            // Replaces a missing or non-positive factor with 1 so the star threshold has a
            // starting value.
            if(NextAmountRealFactor <= 0)
            {
                NextAmountRealFactor = 1;
            }
        }
        /// <summary>
        /// Cleared at the start of each UpdateTalentPoints call, then given the threshold used for
        /// each level gained.
        /// </summary>
        public List<int> LevelsUpgraded { get; private set; } = new List<int>();

        public float GetTalentPoints()
        {
            return ManagerSingleton<DataManager>.get.saveGame.current_talent_points;
        }

        public void SetTalentPoints(float value)
        {
            ManagerSingleton<DataManager>.get.saveGame.current_talent_points = value;
            ClampTalentPoints();
            talentPointsChangedEvent?.Broadcast();
        }

        public void AddTalentPoints(float inc)
        {
            ManagerSingleton<DataManager>.get.saveGame.current_talent_points += inc;
            ClampTalentPoints();
            talentPointsChangedEvent?.Broadcast();
        }

        public bool CanSpendTalentPoints(float talentPoints)
        {
            return ManagerSingleton<DataManager>.get.saveGame.current_talent_points >= talentPoints;
        }

        /// <summary>
        /// Unlike SetTalentPoints, this broadcasts no change event.
        /// </summary>
        public void SetForcedTalentPoints(float talentPoints)
        {
            ManagerSingleton<DataManager>.get.saveGame.current_talent_points = talentPoints;
            ClampTalentPoints();
        }

        public bool SpendTalentPoints(float inc)
        {
            if (ManagerSingleton<DataManager>.get.saveGame.current_talent_points >= inc)
            {
                ManagerSingleton<DataManager>.get.saveGame.current_talent_points -= inc;
                // The used counter gets the truncated amount; for example, spending 2.5 adds 2.
                ManagerSingleton<DataManager>.get.saveGame.used_talent_points += (int)inc;
                ClampTalentPoints();
                talentPointsChangedEvent?.Broadcast();
                ManagerSingleton<SoundManager>.get.PlaySound("money_spend", 0, 1);
                return true;
            }
            return false;
        }

        private void ClampTalentPoints()
        {
            ManagerSingleton<DataManager>.get.saveGame.current_talent_points = Mathf.Clamp(ManagerSingleton<DataManager>.get.saveGame.current_talent_points, 0, m_maxTalentPoints);
        }

        /// <summary>
        /// For example: with 3 stars, 2 added level points and a stars multiplier of 5, stars
        /// become 13. With a threshold of 5, the loop runs twice and leaves 3 stars and 2 new
        /// points. The threshold stays the same inside the loop because the factor changes only
        /// after it.
        /// </summary>
        public void UpdateTalentPoints(float addedLevelPoints)
        {
            LastStarsValue = CurrentStarsValue;
            CurrentStarsValue += Mathf.RoundToInt(addedLevelPoints * ManagerSingleton<DataManager>.get.db.GameBalance.SkillPointsStarsMultiplier.value);
            LevelsUpgraded.Clear();
            while (CurrentStarsValue >= NextAmountInt)
            {
                CurrentStarsValue -= NextAmountInt;
                LevelsUpgraded.Add(NextAmountInt);
                AddTalentPoints(1);
            }
            if(LevelsUpgraded.Count > 0)
            {
                // The factor is multiplied only once per call however many levels were gained. The
                // configured value is read in thousandths, so 1500 multiplies the factor by 1.5.
                NextAmountRealFactor *= ManagerSingleton<DataManager>.get.db.GameBalance.TalentPointsSubsIncreaseMultiplier.value * 0.001f;
            }
        }

        public void ResetTalentPoints()
        {
            ManagerSingleton<DataManager>.get.saveGame.current_talent_points = 0;
            ManagerSingleton<DataManager>.get.saveGame.used_talent_points = 0;
            ManagerSingleton<DataManager>.get.saveGame.current_talent_stars = 0;
            // The factor goes back to 1, the same value Init gives a non-positive factor.
            NextAmountRealFactor = 1;
        }

        public void MigratetalentPoints(GameDateTime gameDateTime)
        {
            // nDay counts game days past the configured start day, with a floor of 0. The per-day
            // value is read in tenths and the exponent in hundredths.
            float nDay = Mathf.Max(0, (int)gameDateTime.Value - ManagerSingleton<DataManager>.get.db.GameBalance.TalentPointsMigrationStartDay.value);
            float kValue = ManagerSingleton<DataManager>.get.db.GameBalance.TalentPointsMigrationValuePerDay.value * 0.1f; 
            float mValue = ManagerSingleton<DataManager>.get.db.GameBalance.TalentPointsMigrationPowValue.value * 0.01f;
            float maxY = ManagerSingleton<DataManager>.get.db.GameBalance.TalentPointsMigrationMaxValue.value;

            // For example: nDay 100 and a per-day setting of 5 give 50, and a power setting of 50
            // gives 50^0.5, about 7.07. That is clamped to maxY and stored as 7. The store
            // bypasses the clamp and the event, and used points are left as they are.
            float y = Mathf.Clamp(Mathf.Pow(nDay * kValue, mValue), 0, maxY);
            ManagerSingleton<DataManager>.get.saveGame.current_talent_points = (int)y;
        }
    }
}
