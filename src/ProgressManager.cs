/*
 * Tracks the player's fame level and XP, skill points, unlocked skills and karma, with every
 * balance number read from DataManager.get.db.FameBalance. Fame values reach the DB setters for
 * any youtuber, but the in-memory FameLevel and FameXP, the point grants and the GameEvent
 * broadcasts happen only for YoutuberID.you. Skill points, reaction points and karma live in
 * DataManager.get.saveGame. Unlocked skills are cached in a list that Init loads and that
 * UnlockSkill and ResetSkills keep in step with the SkillsData table. Init has to run before the
 * fame properties, the skill queries and GetPrevFame give meaningful results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB;
using UnityEngine;

[Serializable]
public class ProgressManager
{
    [Obsolete]
    [SerializeField]
    private GameEvent OnFameXPUpdatedEvent;

    [Obsolete]
    [SerializeField]
    private GameEvent OnFameLevelUpdatedEvent;

    [Obsolete]
    public int FameLevel { get; private set; }

    /// <summary>
    /// The balance value is a float and is floored, so 30.9 yields a level cap of 30.
    /// </summary>
    [Obsolete]
    public int MaxFameLevel => Mathf.FloorToInt(DataManager.get.db.FameBalance.MaxFameLevel.value);

    [Obsolete]
    public float FameXP { get; private set; }

    [Obsolete]
    public float MaxFameXP => GetMaxFameXP(YoutuberID.you);
    [Obsolete]
    public float LeftFameXP => GetLeftFameXP(YoutuberID.you);

    [Obsolete]
    public event Action<SkillId> onUnlockSkill;
    /// <summary>
    /// The null-conditional call means that with no subscribers nothing is invoked.
    /// </summary>
    private void RaiseOnUnlockSkill(SkillId skill) => onUnlockSkill?.Invoke(skill);

    [Obsolete]
    public int GetFameLevel(YoutuberID youtuberId)
    {
        return GetFameLevel(DataManager.get.db.Youtuber.GetByID(youtuberId));
    }

    [Obsolete]
    public int GetFameLevel(DB.Youtuber youtuber)
    {
        return 0;
    }

    [Obsolete]
    public float GetFameXP(YoutuberID youtuberId)
    {
        return GetFameXP(DataManager.get.db.Youtuber.GetByID(youtuberId));
    }

    [Obsolete]
    public float GetFameXP(DB.Youtuber youtuber)
    {
        return 0;
    }

    [Obsolete]
    void SetFameLevelInDB(YoutuberID youtuberId, int fameLevel)
    {
        SetFameLevelInDB(DataManager.get.db.Youtuber.GetByID(youtuberId), fameLevel);
    }

    [Obsolete]
    void SetFameLevelInDB(DB.Youtuber youtuber, int fameLevel)
    {
    }

    [Obsolete]
    void SetFameXPInDB(YoutuberID youtuberId, float fameXP)
    {
        SetFameXPInDB(DataManager.get.db.Youtuber.GetByID(youtuberId), fameXP);
    }

    [Obsolete]
    void SetFameXPInDB(DB.Youtuber youtuber, float fameXP)
    {
    }

    [Obsolete]
    public float GetMaxFameXP(YoutuberID youtuberId)
    {
        // The formula is chosen by comparing the level to the Phase1 and Phase2 thresholds, and
        // both bounds are inclusive. Example with exponent 2, Fame_M1_UnderPhase1 10 and Phase1 5:
        // level 4 gives 4^2 + 10*4 = 56.
        int fameLevel = GetFameLevel(youtuberId);

        if (fameLevel <= DataManager.get.db.FameBalance.Phase1.value)
        {
            return GetBaseFormulaValue(youtuberId) + DataManager.get.db.FameBalance.Fame_M1_UnderPhase1.value * fameLevel;
        }
        else if (fameLevel <= DataManager.get.db.FameBalance.Phase2.value)
        {
            // Between the phases the base term is scaled by Fame_M1_UnderPhase1, a per-level
            // amount is subtracted and a constant is added. Above Phase2 the same shape is used
            // with the OverPhase2 coefficients.
            return DataManager.get.db.FameBalance.Fame_M1_UnderPhase1.value * GetBaseFormulaValue(youtuberId) - DataManager.get.db.FameBalance.Fame_M2_UnderPhase2.value * fameLevel + DataManager.get.db.FameBalance.Fame_M3_UnderPhase2.value;
        }
        else
        {
            return DataManager.get.db.FameBalance.Fame_M1_OverPhase2.value * GetBaseFormulaValue(youtuberId) - DataManager.get.db.FameBalance.Fame_M2_OverPhase2.value * fameLevel + DataManager.get.db.FameBalance.Fame_M3_OverPhase2.value;
        }
    }

    [Obsolete]
    public float GetLeftFameXP(YoutuberID youtuberId)
    {
        float maxFameXP = GetMaxFameXP(youtuberId);
        float currentFameXP = GetFameXP(youtuberId);

        // The clamp keeps the result non-negative, so XP at or above the cap reports 0 left rather
        // than a negative amount.
        return Mathf.Clamp(maxFameXP - currentFameXP, 0, float.MaxValue);
    }

    [Obsolete]
    public bool CanUpgradeFameLevel(YoutuberID youtuber = YoutuberID.you)
    {
        var currentFameLevel = GetFameLevel(youtuber);
        var currentXP = GetFameXP(youtuber);
        var maxXP = GetMaxFameXP(youtuber);

        // Both conditions must hold: the level is below MaxFameLevel and the stored XP has reached
        // the threshold for the current level.
        return currentFameLevel < MaxFameLevel && currentXP >= maxXP;
    }

    [Obsolete]
    public bool AddFameLevel(YoutuberID youtuberId = YoutuberID.you)
    {
        if (CanUpgradeFameLevel(youtuberId))
        {
            // The DB write happens for any youtuber, while the in-memory level, the point grants
            // and the broadcast happen only for the player. Points are granted for the new level
            // and multiplied by 100. For example, reaching level 10 below the cap grants 100 *
            // SkillPointsPerLevel_Extra.
            SetFameLevelInDB(youtuberId, GetFameLevel(youtuberId) + 1);
            if (youtuberId == YoutuberID.you)
            {
                FameLevel += 1;
                SkillPoints += 100 * GetSkillPointsPerLevel(FameLevel);
                ReactionPoints += 100 * GetReactionPointsPerLevel(FameLevel);
                GameEvent fameEvent = OnFameLevelUpdatedEvent;
                // The serialized event may be left unassigned, so it is checked before
                // broadcasting.
                if (fameEvent != null)
                    fameEvent.Broadcast();
            }
            return true;
        }

        Debug.LogWarning("Fame level cannot be upgraded");
        return false;
    }


    /// AVOID THIS FUNCTION, ONLY IN VIDEO EARNINGS
    [Obsolete]
    public float GetPrevFame()
    {
        // Returns the stored previous value and then replaces it with the current FameXP, so a
        // second call in a row returns the current XP.
        float prevFame = prevFameXP;
        prevFameXP = FameXP;
        return prevFame;
    }
    /// <summary>
    /// Refreshed from FameXP by Init, GetPrevFame, and SetFameXP and AddFameXP when called for the
    /// player.
    /// </summary>
    float prevFameXP;


    [Obsolete]
    public void SetFameXP(float valueXP, YoutuberID youtuberId = YoutuberID.you)
    {
        // Clamped to the range from 0 to the current level's threshold, and any surplus is
        // dropped. For example, with a maximum of 56, a value of 70 stores 56.
        float clampedFame = Mathf.Clamp(valueXP, 0, GetMaxFameXP(youtuberId));
        if (youtuberId == YoutuberID.you)
            prevFameXP = FameXP;
        SetFameXPInDB(youtuberId, clampedFame);
        if (youtuberId == YoutuberID.you)
        {
            FameXP = clampedFame;
            OnFameXPUpdatedEvent?.Broadcast();
        }
    }

    [Obsolete]
    public void AddFameXP(float addedXP, YoutuberID youtuberId = YoutuberID.you)
    {
        if (youtuberId == YoutuberID.you)
            prevFameXP = FameXP;
        // Starts from the XP returned by GetFameXP rather than the FameXP property. For example,
        // with 50 stored and a maximum of 56, adding 10 stores 56 and adding -80 stores 0.
        float clampedFame = Mathf.Clamp(GetFameXP(youtuberId) + addedXP, 0, GetMaxFameXP(youtuberId));
        SetFameXPInDB(youtuberId, clampedFame);
        if (youtuberId == YoutuberID.you)
        {
            FameXP = clampedFame;
            OnFameXPUpdatedEvent?.Broadcast();
        }
    }

    [Obsolete]
    float GetBaseFormulaValue(YoutuberID youtuberId)
    {
        // Level raised to Fame_BaseExponent; this is the base term in every phase of GetMaxFameXP.
        return Mathf.Pow(GetFameLevel(youtuberId), DataManager.get.db.FameBalance.Fame_BaseExponent.value);
    }

    [Obsolete]
    int GetSkillPointsPerLevel(int fameLevel)
    {
        // The cap is checked first, so a cap that is also a multiple of 5 pays the Final amount.
        // With a cap of 30: level 30 gets Final, level 25 gets Extra and level 26 gets Base.
        if (fameLevel >= DataManager.get.db.FameBalance.MaxFameLevel.value)
        {
            return Mathf.FloorToInt(DataManager.get.db.FameBalance.SkillPointsPerLevel_Final.value);
        }
        else if (fameLevel % 5 == 0)
        {
            return Mathf.FloorToInt(DataManager.get.db.FameBalance.SkillPointsPerLevel_Extra.value);
        }
        else
        {
            return Mathf.FloorToInt(DataManager.get.db.FameBalance.SkillPointsPerLevel_Base.value);
        }
    }

    [Obsolete]
    int GetReactionPointsPerLevel(int fameLevel)
    {
        Debug.LogWarning("Reaction points per level is working");
        return 1;
    }
    #region Skills
    public int DifficultyLevel
    {
        get
        {
            // Keeps the rows whose max_fame_level is at or below FameLevel, sorted descending so
            // that element 0 is the highest threshold reached. It returns 1 when no row qualifies.
            // For example, with thresholds 0, 5 and 10 and FameLevel 7, the row for 5 is used.
            List<FameLevelDifficulty> fameLevelsDifficulty = DataManager.get.db.FameLevelDifficulty.FillData((x) => x.max_fame_level <= FameLevel, (a, b) => b.max_fame_level.CompareTo(a.max_fame_level));
            if (fameLevelsDifficulty.Count > 0)
                return (int)fameLevelsDifficulty[0].id;
            else
                return 1;
        }
    }

    public int SkillPoints
    {
        // Backed by the save game, so spending and refunds go directly into saved data.
        get => DataManager.get.saveGame.skill_points;
        set => DataManager.get.saveGame.skill_points = value;

    }
    public int ReactionPoints
    {
        get => DataManager.get.saveGame.reaction_points;
        set => DataManager.get.saveGame.reaction_points = value;

    }

    /// <summary>
    /// In-memory copy of the unlocked skills; Init replaces it with the rows of the SkillsData
    /// table.
    /// </summary>
    List<SkillsData> _unlockedSkills = new List<SkillsData>();

    public bool IsUnlockedSkill(SkillId skill)
    {
        return _unlockedSkills.Exists(x => x.skill_id == skill);
    }

    public bool HasEnoughtSkillPoints(Skills skill)
    {
        return SkillPoints >= skill.price;
    }

    public bool CanReachSkill(Skills skill)
    {

        List<Skills> preSkills = GetSkills(skill.branch, skill.tier - 1);
        // Skills at tier 1 or lower need no prerequisite. Otherwise, any unlocked skill from the
        // same branch one tier lower is enough.
        return skill.tier <= 1 || _unlockedSkills.Exists(x => preSkills.Exists(y => x.skill_id == y.id));
    }

    public bool CanUnlockSkill(SkillId skillId)
    {
        // Checks run in order: already unlocked, then affordability, then reachability. Any
        // failure returns false.
        if (IsUnlockedSkill(skillId))
            return false;
        Skills skill = GetSkill(skillId);
        if (!HasEnoughtSkillPoints(skill))
            return false;
        return CanReachSkill(skill);
    }

    public GameDateTime GetUnlockDate(SkillId skill)
    {
        // The date comes from the first SkillsData row for the skill; a locked skill logs a
        // warning and yields null.
        if (IsUnlockedSkill(skill))

            return new GameDateTime(DataManager.get.db.SkillsData.FillBySkill_Id(skill)[0].unlock_date);
        else
        {
            Debug.LogWarning(skill.ToString() + " is locked so it has no unlock date");
            return null;
        }
    }

    public bool UnlockSkill(SkillId skillId)
    {
        if (CanUnlockSkill(skillId))
        {
            // Stamped with the current game time. Points are deducted and the cache and DB are
            // updated before onUnlockSkill fires, so listeners already see the skill as unlocked
            // and paid for.
            SkillsData skillData = new SkillsData() { skill_id = skillId, unlock_date = TimeManager.get.Time.Value };
            SubtractSkillPrice(skillId);
            _unlockedSkills.Add(skillData);

            DataManager.get.db.SkillsData.Save(skillData, true);
            RaiseOnUnlockSkill(skillId);
            return true;
        }
        return false;
    }

    private void SubtractSkillPrice(SkillId skillId)
    {
        Skills skill = GetSkill(skillId);
        SkillPoints -= skill.price;
    }

    public Skills GetSkill(SkillId skill)
    {
        return DataManager.get.db.Skills.GetByID(skill);
    }

    public List<Skills> GetSkills(SkillBranch branch)
    {
        List<Skills> skillsBranch = DataManager.get.db.Skills.FillByBranch(branch);
        return skillsBranch;
    }
    public List<Skills> GetSkills(SkillBranch branch, int tier)
    {
        List<Skills> skillsBranch = DataManager.get.db.Skills.FillByBranch(branch);
        // Keeps only the requested tier from the branch list.
        skillsBranch.RemoveAll((x) => x.tier != tier);
        return skillsBranch;
    }

    public void ResetSkills()
    {
        // Each DB row is deleted and the skill's price from the Skills table is refunded. The
        // cache is cleared only after the loop, because removing items during a foreach would
        // throw.
        foreach (SkillsData skillData in _unlockedSkills)
        {
            DataManager.get.db.SkillsData.Delete(skillData);
            var skill = GetSkill(skillData.skill_id);
            SkillPoints += skill.price;
        }
        _unlockedSkills.Clear();
    }
    #endregion

    #region Karma

    public void SetKarmaValue(float value)
    {
        // Goes through the private setter, so clamping, the change date and max-rank tracking all
        // apply.
        KarmaLevel = value;
    }
    public void AddKarmaSelfless(float value)
    {
        // Mathf.Abs makes selfless additions always raise karma and greedy ones always lower it,
        // whatever the sign passed. For example, AddKarmaGreedy(-5) lowers karma by 5.
        KarmaLevel += Mathf.Abs(value);
    }
    public void AddKarmaGreedy(float value)
    {
        KarmaLevel -= Mathf.Abs(value);
    }

    public float KarmaLevel
    {
        get => DataManager.get.saveGame.karma_level;
        private set
        {
            // When both the saved level and the change date are zero, this is the first change and
            // no date is recorded. After that, a sign flip stamps the date. Mathf.Sign returns 1
            // for 0, so moving from 3 to -2 counts as a flip and moving from 0 to 4 does not.
            if (Mathf.Abs(DataManager.get.saveGame.karma_level) > Mathf.Epsilon || Mathf.Abs(DataManager.get.saveGame.karma_change_date) > Mathf.Epsilon) //Ignore first change
            {
                if (Mathf.Sign(DataManager.get.saveGame.karma_level) != Mathf.Sign(value)) //Karma direction changed
                {
                    DataManager.get.saveGame.karma_change_date = TimeManager.get.Time.Value;
                }
            }
            // Clamped to the range from -MaxKarma_Greedy to MaxKarma_Selfless. The max ranks are
            // updated after storing, so the rank getters read the new value.
            DataManager.get.saveGame.karma_level = Mathf.Clamp(value, -DataManager.get.db.FameBalance.MaxKarma_Greedy.value, DataManager.get.db.FameBalance.MaxKarma_Selfless.value);
            MaxSelflessRank = SelflessRank;
            MaxGreedyRank = GreedyRank;
        }
    }

    public int SelflessRank
    {
        get
        {
            float valueMaxSelfless = DataManager.get.db.FameBalance.MaxKarma_Selfless.value;
            // Rank thresholds are percentages of the maximum. With a maximum of 100 and ranks at
            // 25, 50 and 75, karma 60 gives rank 2.
            if (KarmaLevel < (DataManager.get.db.FameBalance.KarmaSelfless_Rank1.value * 0.01f) * valueMaxSelfless)
            {
                return 0;
            }
            else if (KarmaLevel < (DataManager.get.db.FameBalance.KarmaSelfless_Rank2.value * 0.01f) * valueMaxSelfless)
            {
                return 1;
            }
            else if (KarmaLevel < (DataManager.get.db.FameBalance.KarmaSelfless_Rank3.value * 0.01f) * valueMaxSelfless)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
    }

    public int GreedyRank
    {
        get
        {
            // Mirrors the selfless ranks on the negative side. With the same percentages, karma
            // -60 gives rank 2.
            float valueMaxGreedy = -DataManager.get.db.FameBalance.MaxKarma_Greedy.value;
            if (KarmaLevel > (DataManager.get.db.FameBalance.KarmaGreedy_Rank1.value * 0.01f) * valueMaxGreedy)
            {
                return 0;
            }
            else if (KarmaLevel > (DataManager.get.db.FameBalance.KarmaGreedy_Rank2.value * 0.01f) * valueMaxGreedy)
            {
                return 1;
            }
            else if (KarmaLevel > (DataManager.get.db.FameBalance.KarmaGreedy_Rank3.value * 0.01f) * valueMaxGreedy)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
    }

    public int MaxSelflessRank
    {
        get => DataManager.get.saveGame.karma_selfless_rank;
        // Stores the larger of the new and saved ranks, so the value never decreases through this
        // setter.
        set => DataManager.get.saveGame.karma_selfless_rank = System.Math.Max(value, MaxSelflessRank);
    }

    public int MaxGreedyRank
    {
        get => DataManager.get.saveGame.karma_greedy_rank;
        set => DataManager.get.saveGame.karma_greedy_rank = System.Math.Max(value, MaxGreedyRank);
    }

    #endregion

    public void Init()
    {
        // Loads the player's fame from the DB and aligns prevFameXP, so the first GetPrevFame
        // returns the current XP.
        FameLevel = GetFameLevel(YoutuberID.you);
        FameXP = GetFameXP(YoutuberID.you);
        prevFameXP = FameXP;
        _unlockedSkills = DataManager.get.db.SkillsData.Fill();
    }
}
