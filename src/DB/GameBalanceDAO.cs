/*
 * Keeps the read-only GameBalance table in memory, keyed by the string id of each row, and exposes
 * named rows as public fields. Loading goes through FillTranslator to map the header's columns,
 * then AddParseData for each line, then FinishLoad to look up each named row by its id. Queries
 * read either the dictionary directly or the cached dataList snapshot, which Fill builds from the
 * dictionary when it is null and which Save, Delete and Clean reset. Because Init marks the table
 * read-only, Save and Delete throw instead of changing it.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace DB
{
    public class GameBalanceDAO : DAOTable<GameBalance>
    {
        private DAO db;
        /// <summary>
        /// Holds every parsed row by id. Other collections are derived from it: dataList is a copy
        /// of its values, and the public fields point at entries in it.
        /// </summary>
        private Dictionary<string, GameBalance> data;
        /// <summary>
        /// Callback type for UpdateData. It is called once per matched row and receives the stored
        /// object itself, not a copy.
        /// </summary>
        public delegate void UpdateFunction(GameBalance obj);

        // Cache for reference data properties
        public GameBalance TimeEditAudioPerClip;
        /// <summary>
        /// Every field in this list is set by FinishLoad to the row whose id equals the field's
        /// name. A field stays null until FinishLoad runs, and is set to null there if no row has
        /// that id.
        /// </summary>
        public GameBalance TimeEditVideoPerClip;
        public GameBalance TimePublishedPerScore;
        public GameBalance StartupMoneyDefault;
        public GameBalance TagPointsBronze;
        public GameBalance TagPointsSilver;
        public GameBalance TagPointsGold;
        public GameBalance TagPointsPlatinum;
        public GameBalance TagPointsIridium;
        public GameBalance VideoScoreCurveMultiplier;
        public GameBalance VideoScoreCurveExponential;
        public GameBalance VideoScoreCurveBase;
        public GameBalance VideoScoreMod;
        public GameBalance VideoScoreGrowth;
        public GameBalance VideoScoreCurveRangeCPercent;
        public GameBalance VideoScoreCurveRangeBPercent;
        public GameBalance VideoScoreDurationBaseDays;
        public GameBalance RenderPointsClip;
        public GameBalance ConnectionPoints1;
        public GameBalance ConnectionPoints2;
        public GameBalance ConnectionPoints3;
        public GameBalance ConnectionPoints4;
        public GameBalance ConnectionPoints5;
        public GameBalance Record_MaxSubs_Tier1;
        public GameBalance Record_MaxSubs_Tier2;
        public GameBalance Record_Difficulty_Easy_Percent;
        public GameBalance Record_Difficulty_Normal_Percent;
        public GameBalance Record_Lucky_Number_Min;
        public GameBalance Record_Lucky_Number_Max;
        public GameBalance VideoMoney;
        public GameBalance VideoMoneyViews;
        public GameBalance VideoScoreEditionLimit_1Start;
        public GameBalance VideoScoreEditionLimit_2Start;
        public GameBalance VideoScorePopularityLimit_1Start;
        public GameBalance VideoScorePopularityLimit_2Start;
        public GameBalance InitializeNumRandomYoutubers;
        public GameBalance Ranking_MinDailySubs_YoutuberA;
        public GameBalance Ranking_MaxDailySubs_YoutuberA;
        public GameBalance Ranking_MinDailySubs_YoutuberB;
        public GameBalance Ranking_MaxDailySubs_YoutuberB;
        public GameBalance Ranking_MinDailySubs_YoutuberC;
        public GameBalance Ranking_MaxDailySubs_YoutuberC;
        public GameBalance ClipZeroConnectionsProbability;
        public GameBalance MinLikesPerPhoto;
        public GameBalance LikesFactorPerFollowers;
        public GameBalance LikesBonusPerCharismaticObject;
        public GameBalance RenderPointsBase;
        public GameBalance Brand_Dealer_Chance;
        public GameBalance Brand_Same_Dealer_Chance;
        public GameBalance TotalMaxStreamingFollowers;
        public GameBalance MaxFameLevel;
        public GameBalance MinMoneyTheft;
        public GameBalance MaxMoneyTheft;
        public GameBalance EditAudioMinPoints;
        public GameBalance EditAudioMaxPoints;
        public GameBalance EditVideoMinPoints;
        public GameBalance EditVideoMaxPoints;
        public GameBalance PostLikesRangeInA;
        public GameBalance PostLikesRangeInB;
        public GameBalance PostLikesRangeOutA;
        public GameBalance PostLikesRangeOutB;
        public GameBalance PostUploadQualityTrend;
        public GameBalance PostUploadQualityDailyLuck;
        public GameBalance PostUploadQualityEngagement;
        public GameBalance PostSubsFactorTrend;
        public GameBalance PostSubsFactorLuck;
        public GameBalance PostSubsMinViralForce;
        public GameBalance PostSubsRangeInA;
        public GameBalance PostSubsRangeInB;
        public GameBalance PostSubsRangeOutA;
        public GameBalance PostSubsRangeOutB;
        public GameBalance PostTrendsFactorLuck;
        public GameBalance PostTrendsRangeInA;
        public GameBalance PostTrendsRangeInB;
        public GameBalance PostTrendsRangeOutA;
        public GameBalance PostTrendsRangeOutB;
        public GameBalance VideoClipScoreMax;
        public GameBalance VideoClipScoreMaxInput;
        public GameBalance TicketPlayConMoney;
        public GameBalance OnboardingSubsFirstVideoComments;
        public GameBalance RenderPointsMemeClip;
        public GameBalance MaxPublishedPost;
        public GameBalance MaxFountainDrinkDaily;
        public GameBalance RecoveryEnergyFountain;
        public GameBalance MissionMainClaraStreamingViewers;
        public GameBalance ItemSellPercentPrice;
        public GameBalance EditorRange_BaseScore;
        public GameBalance EditorRange_Factor;
        public GameBalance EditorRange_BalanceMultiply;
        public GameBalance MinMonocycleBreakDay;
        public GameBalance MaxMonocycleBreakDay;
        public GameBalance MonocycleFixPrice;
        public GameBalance MaxNumOfChallenges;
        public GameBalance TalentPointsSubsIncreaseMultiplier;
        public GameBalance TalentPointsCost;
        public GameBalance HomeSetupAdvices;
        public GameBalance SkillPointsStarsMultiplier;
        public GameBalance OnBoardingSetupXavierCall;
        public GameBalance TimeBetweenAdvices;
        public GameBalance FirstVideoAdviceDate;
        public GameBalance FirstDayCanEditVideoClips;
        public GameBalance numberofItemsToGetCollectionBonus;
        public GameBalance MoneyCompressionThreshHold;
        public GameBalance MoneyCompressionFactor;
        public GameBalance StartAndEndNumberOfCards;
        public GameBalance VideosRandMin;
        public GameBalance VideosRandMax;
        public GameBalance MinRandForMinViews;
        public GameBalance MinRandForMaxViews;
        public GameBalance MaxRandForMinViews;
        public GameBalance MaxRandForMaxViews;
        public GameBalance VideoViewsMax;
        public GameBalance MaxChannelSubs;
        public GameBalance MinChannelSubs;
        public GameBalance TalentPointsMigrationStartDay;
        public GameBalance TalentPointsMigrationValuePerDay;
        public GameBalance TalentPointsMigrationPowValue;
        public GameBalance TalentPointsMigrationMaxValue;
        public GameBalance TubiTicketsMigrationStartDay;
        public GameBalance TubiTicketsMigrationValuePerDay;
        public GameBalance TubiTicketsMigrationMaxValue;
        public GameBalance TubiTicketsMigrationPowValue;
        public GameBalance TalentPointsValueToTriggerTutorial;
        public GameBalance FirstDeveloperDay;
        public GameBalance FirstRainDayUntilDroneBreaks;
        public GameBalance MobileDressingCharacterRotationSpeed;

        /// <summary>
        /// Starts with an empty dictionary and a null dataList, so the first Fill builds its list
        /// from whatever has been loaded by then. Init runs here, which makes every instance
        /// read-only from construction onward.
        /// </summary>
        public GameBalanceDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<string, GameBalance>();
            dataList = null;
            Init();
        }

        /// <summary>
        /// With isReadOnly set to true, Save and Delete throw ArgumentException before touching the
        /// data. This in turn makes DeleteData throw as soon as any row matches.
        /// </summary>
        protected override void Init()
        {
            tableName = "GameBalance";
            isReadOnly = true;
        }

        /// <summary>
        /// Column mapping is per-row logic, so a throwaway GameBalance fills the translator. The
        /// same translator array is then passed to AddParseData for each line.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
        {
            return new GameBalance().FillTranslator(campos, translator);
        }

        /// <summary>
        /// Each line is parsed into a new object. A line that GameBalance rejects is dropped
        /// silently. Storing through the indexer means that if two lines share an id, the later one
        /// replaces the earlier one.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            var tmp = new GameBalance();
            if (!tmp.ParseData(lineData, translator, numberOfFields)) return;
            data[tmp.id] = tmp;
        }

        /// <summary>
        /// Builds a new list on each call, unlike Fill, which hands back the shared cached list.
        /// </summary>
        public override List<GameBalance> GetListData()
        {
            return data.Values.ToList();
        }

        /// <summary>
        /// Delegates to a throwaway GameBalance, so the column names always match what that class
        /// formats.
        /// </summary>
        public override string GetColumnNamesFormat()
        {
            return new GameBalance().GetColumnNames();
        }

        /// <summary>
        /// Empties the dictionary and drops the cached list, so the next Fill builds an empty list.
        /// The named fields set by FinishLoad are not cleared here: they keep referencing the old
        /// objects until FinishLoad runs again.
        /// </summary>
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        /// <summary>
        /// Must run after all lines are parsed; otherwise, fields whose rows arrive later stay
        /// null. Each lookup uses GetByID, so a missing id yields null rather than an exception.
        /// Matching uses the dictionary's default string comparer, which is case-sensitive, so
        /// "maxfamelevel" would not match MaxFameLevel.
        /// </summary>
        public override void FinishLoad()
        {
            TimeEditAudioPerClip = GetByID("TimeEditAudioPerClip");
            TimeEditVideoPerClip = GetByID("TimeEditVideoPerClip");
            TimePublishedPerScore = GetByID("TimePublishedPerScore");
            StartupMoneyDefault = GetByID("StartupMoneyDefault");
            TagPointsBronze = GetByID("TagPointsBronze");
            TagPointsSilver = GetByID("TagPointsSilver");
            TagPointsGold = GetByID("TagPointsGold");
            TagPointsPlatinum = GetByID("TagPointsPlatinum");
            TagPointsIridium = GetByID("TagPointsIridium");
            VideoScoreCurveMultiplier = GetByID("VideoScoreCurveMultiplier");
            VideoScoreCurveExponential = GetByID("VideoScoreCurveExponential");
            VideoScoreCurveBase = GetByID("VideoScoreCurveBase");
            VideoScoreMod = GetByID("VideoScoreMod");
            VideoScoreGrowth = GetByID("VideoScoreGrowth");
            VideoScoreCurveRangeCPercent = GetByID("VideoScoreCurveRangeCPercent");
            VideoScoreCurveRangeBPercent = GetByID("VideoScoreCurveRangeBPercent");
            VideoScoreDurationBaseDays = GetByID("VideoScoreDurationBaseDays");
            RenderPointsClip = GetByID("RenderPointsClip");
            ConnectionPoints1 = GetByID("ConnectionPoints1");
            ConnectionPoints2 = GetByID("ConnectionPoints2");
            ConnectionPoints3 = GetByID("ConnectionPoints3");
            ConnectionPoints4 = GetByID("ConnectionPoints4");
            ConnectionPoints5 = GetByID("ConnectionPoints5");
            Record_MaxSubs_Tier1 = GetByID("Record_MaxSubs_Tier1");
            Record_MaxSubs_Tier2 = GetByID("Record_MaxSubs_Tier2");
            Record_Difficulty_Easy_Percent = GetByID("Record_Difficulty_Easy_Percent");
            Record_Difficulty_Normal_Percent = GetByID("Record_Difficulty_Normal_Percent");
            Record_Lucky_Number_Min = GetByID("Record_Lucky_Number_Min");
            Record_Lucky_Number_Max = GetByID("Record_Lucky_Number_Max");
            VideoMoney = GetByID("VideoMoney");
            VideoMoneyViews = GetByID("VideoMoneyViews");
            VideoScoreEditionLimit_1Start = GetByID("VideoScoreEditionLimit_1Start");
            VideoScoreEditionLimit_2Start = GetByID("VideoScoreEditionLimit_2Start");
            VideoScorePopularityLimit_1Start = GetByID("VideoScorePopularityLimit_1Start");
            VideoScorePopularityLimit_2Start = GetByID("VideoScorePopularityLimit_2Start");
            InitializeNumRandomYoutubers = GetByID("InitializeNumRandomYoutubers");
            Ranking_MinDailySubs_YoutuberA = GetByID("Ranking_MinDailySubs_YoutuberA");
            Ranking_MaxDailySubs_YoutuberA = GetByID("Ranking_MaxDailySubs_YoutuberA");
            Ranking_MinDailySubs_YoutuberB = GetByID("Ranking_MinDailySubs_YoutuberB");
            Ranking_MaxDailySubs_YoutuberB = GetByID("Ranking_MaxDailySubs_YoutuberB");
            Ranking_MinDailySubs_YoutuberC = GetByID("Ranking_MinDailySubs_YoutuberC");
            Ranking_MaxDailySubs_YoutuberC = GetByID("Ranking_MaxDailySubs_YoutuberC");
            ClipZeroConnectionsProbability = GetByID("ClipZeroConnectionsProbability");
            MinLikesPerPhoto = GetByID("MinLikesPerPhoto");
            LikesFactorPerFollowers = GetByID("LikesFactorPerFollowers");
            LikesBonusPerCharismaticObject = GetByID("LikesBonusPerCharismaticObject");
            RenderPointsBase = GetByID("RenderPointsBase");
            Brand_Dealer_Chance = GetByID("Brand_Dealer_Chance");
            Brand_Same_Dealer_Chance = GetByID("Brand_Same_Dealer_Chance");
            TotalMaxStreamingFollowers = GetByID("TotalMaxStreamingFollowers");
            MaxFameLevel = GetByID("MaxFameLevel");
            MinMoneyTheft = GetByID("MinMoneyTheft");
            MaxMoneyTheft = GetByID("MaxMoneyTheft");
            EditAudioMinPoints = GetByID("EditAudioMinPoints");
            EditAudioMaxPoints = GetByID("EditAudioMaxPoints");
            EditVideoMinPoints = GetByID("EditVideoMinPoints");
            EditVideoMaxPoints = GetByID("EditVideoMaxPoints");
            PostLikesRangeInA = GetByID("PostLikesRangeInA");
            PostLikesRangeInB = GetByID("PostLikesRangeInB");
            PostLikesRangeOutA = GetByID("PostLikesRangeOutA");
            PostLikesRangeOutB = GetByID("PostLikesRangeOutB");
            PostUploadQualityTrend = GetByID("PostUploadQualityTrend");
            PostUploadQualityDailyLuck = GetByID("PostUploadQualityDailyLuck");
            PostUploadQualityEngagement = GetByID("PostUploadQualityEngagement");
            PostSubsFactorTrend = GetByID("PostSubsFactorTrend");
            PostSubsFactorLuck = GetByID("PostSubsFactorLuck");
            PostSubsMinViralForce = GetByID("PostSubsMinViralForce");
            PostSubsRangeInA = GetByID("PostSubsRangeInA");
            PostSubsRangeInB = GetByID("PostSubsRangeInB");
            PostSubsRangeOutA = GetByID("PostSubsRangeOutA");
            PostSubsRangeOutB = GetByID("PostSubsRangeOutB");
            PostTrendsFactorLuck = GetByID("PostTrendsFactorLuck");
            PostTrendsRangeInA = GetByID("PostTrendsRangeInA");
            PostTrendsRangeInB = GetByID("PostTrendsRangeInB");
            PostTrendsRangeOutA = GetByID("PostTrendsRangeOutA");
            PostTrendsRangeOutB = GetByID("PostTrendsRangeOutB");
            VideoClipScoreMax = GetByID("VideoClipScoreMax");
            VideoClipScoreMaxInput = GetByID("VideoClipScoreMaxInput");
            TicketPlayConMoney = GetByID("TicketPlayConMoney");
            OnboardingSubsFirstVideoComments = GetByID("OnboardingSubsFirstVideoComments");
            RenderPointsMemeClip = GetByID("RenderPointsMemeClip");
            MaxPublishedPost = GetByID("MaxPublishedPost");
            MaxFountainDrinkDaily = GetByID("MaxFountainDrinkDaily");
            RecoveryEnergyFountain = GetByID("RecoveryEnergyFountain");
            MissionMainClaraStreamingViewers = GetByID("MissionMainClaraStreamingViewers");
            ItemSellPercentPrice = GetByID("ItemSellPercentPrice");
            EditorRange_BaseScore = GetByID("EditorRange_BaseScore");
            EditorRange_Factor = GetByID("EditorRange_Factor");
            EditorRange_BalanceMultiply = GetByID("EditorRange_BalanceMultiply");
            MinMonocycleBreakDay = GetByID("MinMonocycleBreakDay");
            MaxMonocycleBreakDay = GetByID("MaxMonocycleBreakDay");
            MonocycleFixPrice = GetByID("MonocycleFixPrice");
            MaxNumOfChallenges = GetByID("MaxNumOfChallenges");
            TalentPointsSubsIncreaseMultiplier = GetByID("TalentPointsSubsIncreaseMultiplier");
            TalentPointsCost = GetByID("TalentPointsCost");
            HomeSetupAdvices = GetByID("HomeSetupAdvices");
            SkillPointsStarsMultiplier = GetByID("SkillPointsStarsMultiplier");
            OnBoardingSetupXavierCall = GetByID("OnBoardingSetupXavierCall");
            TimeBetweenAdvices = GetByID("TimeBetweenAdvices");
            FirstVideoAdviceDate = GetByID("FirstVideoAdviceDate");
            FirstDayCanEditVideoClips = GetByID("FirstDayCanEditVideoClips");
            numberofItemsToGetCollectionBonus = GetByID("numberofItemsToGetCollectionBonus");
            MoneyCompressionThreshHold = GetByID("MoneyCompressionThreshHold");
            MoneyCompressionFactor = GetByID("MoneyCompressionFactor");
            StartAndEndNumberOfCards = GetByID("StartAndEndNumberOfCards");
            VideosRandMin = GetByID("VideosRandMin");
            VideosRandMax = GetByID("VideosRandMax");
            MinRandForMinViews = GetByID("MinRandForMinViews");
            MinRandForMaxViews = GetByID("MinRandForMaxViews");
            MaxRandForMinViews = GetByID("MaxRandForMinViews");
            MaxRandForMaxViews = GetByID("MaxRandForMaxViews");
            VideoViewsMax = GetByID("VideoViewsMax");
            MaxChannelSubs = GetByID("MaxChannelSubs");
            MinChannelSubs = GetByID("MinChannelSubs");
            TalentPointsMigrationStartDay = GetByID("TalentPointsMigrationStartDay");
            TalentPointsMigrationValuePerDay = GetByID("TalentPointsMigrationValuePerDay");
            TalentPointsMigrationPowValue = GetByID("TalentPointsMigrationPowValue");
            TalentPointsMigrationMaxValue = GetByID("TalentPointsMigrationMaxValue");
            TubiTicketsMigrationStartDay = GetByID("TubiTicketsMigrationStartDay");
            TubiTicketsMigrationValuePerDay = GetByID("TubiTicketsMigrationValuePerDay");
            TubiTicketsMigrationMaxValue = GetByID("TubiTicketsMigrationMaxValue");
            TubiTicketsMigrationPowValue = GetByID("TubiTicketsMigrationPowValue");
            TalentPointsValueToTriggerTutorial = GetByID("TalentPointsValueToTriggerTutorial");
            FirstDeveloperDay = GetByID("FirstDeveloperDay");
            FirstRainDayUntilDroneBreaks = GetByID("FirstRainDayUntilDroneBreaks");
            MobileDressingCharacterRotationSpeed = GetByID("MobileDressingCharacterRotationSpeed");
        }

        // Interface

        private void AutoIncrement(GameBalance o)
        {
        }

        /// <summary>
        /// Replaces any existing row with the same id, or adds a new one. dataList is then dropped
        /// so the next Fill reflects the change. While isReadOnly is true, the method throws before
        /// anything is stored.
        /// </summary>
        public virtual void Save(GameBalance o, bool autoinc = true)
        {
            if (isReadOnly)
            {
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            if (autoinc)
            {
                AutoIncrement(o);
            }

            data[o.id] = o;
            dataList = null;
        }

        /// <summary>
        /// Returns true only if a row with that id existed and was removed. The cached list is
        /// reset only in that case; an absent id leaves everything untouched and returns false.
        /// </summary>
        public virtual bool Delete(GameBalance o)
        {
            if (isReadOnly)
            {
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            bool ret = false;

            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// TryGetValue leaves ret null on a miss, so an unknown id returns null. A null id makes
        /// the dictionary throw ArgumentNullException.
        /// </summary>
        public GameBalance GetByID(string _pk)
        {

            GameBalance ret = null;
            data.TryGetValue(_pk, out ret);
            return ret;
        }

        /// <summary>
        /// Builds the list lazily and returns the same instance until Save, Delete or Clean sets
        /// dataList to null. Callers that add to or sort the returned list change the cache, though
        /// not the dictionary. Row order follows the dictionary's enumeration order.
        /// </summary>
        public List<GameBalance> Fill()
        {
            if (dataList == null)
            {
                dataList = data.Values.ToList();
            }
            return dataList;
        }

        /// <summary>
        /// A null predicate selects every row. The ids come back in the cached list's order, in a
        /// new list that callers may change freely.
        /// </summary>
        public List<string> GetIdsList(Predicate<GameBalance> pred)
        {
            List<string> retList = new List<string>();

            Fill();

            List<GameBalance> lookList = null;

            if (pred == null)
            {
                lookList = dataList;
            }
            else
            {
                lookList = dataList.FindAll(pred);
            }

            foreach (GameBalance tmp in lookList)
            {
                retList.Add(tmp.id);
            }

            return retList;
        }

        /// <summary>
        /// Asks FillData for at most one row. With no comparison and no shuffle, this takes
        /// FillData's Find fast path. With a comparison, the result is the first row after a full
        /// sort; with shuffle, it is a random matching row. It returns null when nothing matches.
        /// </summary>
        public GameBalance GetData(Predicate<GameBalance> pred, Comparison<GameBalance> comp = null
, bool isShuffle = false)
        {
            List<GameBalance> tmpDataList = FillData(pred, comp, 1, isShuffle);
            if (tmpDataList.Count > 0)
            {
                return tmpDataList[0];
            }
            return null;
        }

        /// <summary>
        /// Filters, then orders, then trims. A limit below 1, such as the default -1, means no
        /// limit. If both isShuffle and comp are given, only the shuffle is applied. The result is
        /// always a new list, so ordering or trimming it never reorders the cached dataList.
        /// </summary>
        public List<GameBalance> FillData(Predicate<GameBalance> pred, Comparison<GameBalance> comp = null
, int limit = -1, bool isShuffle = false)
        {
            List<GameBalance> ret = new List<GameBalance>();

            // get list
            if (pred != null)
            {
                Fill();
                // With one result wanted and no reordering, stopping at the first match gives the
                // same row as FindAll followed by trimming to one, while skipping the rest of the
                // scan.
                if (limit == 1 && !isShuffle && comp == null)
                {
                    GameBalance tmpData = dataList.Find(pred);
                    if (tmpData != null)
                    {
                        ret.Add(tmpData);
                    }
                }
                else
                {
                    ret.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                // AddRange copies the cached rows, so the Sort, Shuffle and RemoveRange calls
                // below act on this copy only.
                ret.AddRange(Fill());
            }

            // shuffle or sort
            if (isShuffle)
            {
                // Shuffle is an extension on List; it takes precedence, so comp is ignored here.
                ret.Shuffle();
            }
            else if (comp != null)
            {
                ret.Sort(comp);
            }

            // remove extra items if needed
            if (limit >= 1 && limit < ret.Count)
            {
                // Keeps the first limit rows. For example, with 10 matches and a limit of 3,
                // RemoveRange(3, 7) leaves 3 rows.
                ret.RemoveRange(limit, ret.Count - limit);
            }

            return ret;
        }

        /// <summary>
        /// The callback receives the stored objects themselves, so its changes are visible through
        /// the dictionary, the cached list and the named fields alike. dataList is not reset
        /// because no row is added or removed. This method does not check isReadOnly. A null
        /// callback leaves every row unchanged.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<GameBalance> pred)
        {
            Fill();

            List<GameBalance> lookList = null;

            if (pred == null)
            {
                lookList = dataList;
            }
            else
            {
                lookList = dataList.FindAll(pred);
            }

            if (_updateFunc != null)
            {
                foreach (GameBalance tmp in lookList)
                {
                    _updateFunc(tmp);
                }
            }

        }

        /// <summary>
        /// With a null predicate, the loop walks the cached list itself. Delete only removes from
        /// the dictionary and sets dataList to null; the list object being enumerated is never
        /// modified, so the loop does not fail mid-iteration. While the table is read-only, the
        /// first matching row makes Delete throw.
        /// </summary>
        public void DeleteData(Predicate<GameBalance> pred)
        {
            Fill();

            List<GameBalance> lookList = null;

            if (pred == null)
            {
                lookList = dataList;
            }
            else
            {
                lookList = dataList.FindAll(pred);
            }

            foreach (GameBalance tmp in lookList)
            {
                Delete(tmp);
            }

        }

        // Non-PrimaryKey stuff
        // use these methods to search GameBalance by a non PrimaryKey variable

        public GameBalance GetByValue(int _value)
        {
            // A linear scan over the dictionary that returns the first row, in enumeration order,
            // whose value equals the argument. It returns null when none does.
            foreach (KeyValuePair<string, GameBalance> pair in data)
            {
                if (pair.Value.value == _value)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public GameBalance GetByDescription(string _description)
        {
            // Compares with string ==, which is ordinal and case-sensitive; a null argument
            // matches rows whose description is null. It returns the first match in enumeration
            // order, or null.
            foreach (KeyValuePair<string, GameBalance> pair in data)
            {
                if (pair.Value.description == _description)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public GameBalance GetLastByValue(int _value)
        {
            // Scans every row and keeps overwriting lastItem, so the result is the final match in
            // enumeration order. If there is only one match, this returns the same row as
            // GetByValue.
            GameBalance lastItem = null;
            foreach (KeyValuePair<string, GameBalance> pair in data)
            {
                if (pair.Value.value == _value)
                {
                    lastItem = pair.Value;
                }
            }
            return lastItem;
        }

        public GameBalance GetLastByDescription(string _description)
        {
            // Same approach as GetLastByValue, using the description equality rule of
            // GetByDescription. It returns null when no row matches.
            GameBalance lastItem = null;
            foreach (KeyValuePair<string, GameBalance> pair in data)
            {
                if (pair.Value.description == _description)
                {
                    lastItem = pair.Value;
                }
            }
            return lastItem;
        }

        public List<GameBalance> FillByValue(int _value)
        {
            // Collects every row with an equal value, in enumeration order. It returns an empty
            // list, never null, when nothing matches.
            List<GameBalance> list = new List<GameBalance>();
            foreach (KeyValuePair<string, GameBalance> pair in data)
            {
                if (pair.Value.value == _value)
                {
                    list.Add(pair.Value);
                }
            }
            return list;
        }

        public List<GameBalance> FillByDescription(string _description)
        {
            // Collects every row whose description equals the argument under string ==. It returns
            // an empty list when there are no matches.
            List<GameBalance> list = new List<GameBalance>();
            foreach (KeyValuePair<string, GameBalance> pair in data)
            {
                if (pair.Value.description == _description)
                {
                    list.Add(pair.Value);
                }
            }
            return list;
        }
    }
}
