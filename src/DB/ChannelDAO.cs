/*
 * Keeps every Channel in an id-keyed dictionary, plus a cached list that is rebuilt from it
 * whenever dataList has been set to null, and answers lookups by id, by predicate or by a single
 * field. Initialize creates the player's channel first, then rivals sized from each
 * ChannelGeneration row, then one channel for each given youtuber, and ends by simulating one day.
 * ProcessDailyAI grows every non-player channel that has an AI level, using its tier's daily
 * range, and RecalculateRanking then numbers all channels from most to fewest followers.
 * GetSortChannels replaces the cache with a copy ordered by that stored ranking and reuses it
 * until isSorted is cleared or dataList is nulled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace DB
{
    public class ChannelDAO : DAOTable<Channel>
    {
        /// <summary>
        /// Source of the balance tables (GameBalance, ChannelGeneration, Youtuber) read during
        /// creation and daily growth.
        /// </summary>
        private DAO db;
        /// <summary>
        /// Authoritative store, keyed by Channel.id; dataList is only a cached view of its values.
        /// </summary>
        private Dictionary<int, Channel> data;
        /// <summary>
        /// True while dataList holds the ranking-ordered copy made by GetSortChannels;
        /// CreateChannel and RecalculateRanking set it back to false so the next GetSortChannels
        /// call rebuilds the copy.
        /// </summary>
        private bool isSorted = false;

        public ChannelDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, Channel>();
            dataList = null;
            Init();
        }
        protected override void Init()
        {
            tableName = "Channel";
            isReadOnly = false;
        }
        public override int FillTranslator(string campos, int[] translator)
        {
            return new Channel().FillTranslator(campos, translator);
        }
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            Channel _ch = new Channel();
            if (!_ch.ParseData(lineData, translator, numberOfFields)) return;
            // A repeated id in the loaded data overwrites the earlier row, so the last line with
            // that id wins.
            data[_ch.id] = _ch;
            // Raises au to the highest id loaded, so later saves that auto-increment start above
            // it.
            if (_ch.id > au)
                au = _ch.id;
        }
        public override List<Channel> GetListData()
        {
            return data.Values.ToList();
        }
        public override string GetColumnNamesFormat()
        {
            return new Channel().GetColumnNames();
        }
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }
        public override void FinishLoad() { }
        private void AutoIncrement(Channel o)
        {
            au = o.AutoIncrement(au);
        }
        /// <summary>
        /// Stores by id and replaces any channel that already has the same id; with autoinc the id
        /// first goes through Channel.AutoIncrement against au.
        /// </summary>
        public virtual void Save(Channel o, bool autoinc = true)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc)
                AutoIncrement(o);

            data[o.id] = o;
            // Nulling the cache makes the next Fill rebuild it, so the new or replaced channel
            // appears in later queries.
            dataList = null;
        }
        /// <summary>
        /// Returns false and changes nothing when no channel with that id is stored.
        /// </summary>
        public virtual bool Delete(Channel o)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

            if (data.ContainsKey(o.id))
            {

                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;

        }
        public Channel GetByID(int _pk)
        {
            Channel _ch = null;
            data.TryGetValue(_pk, out _ch);
            return _ch;
        }
        /// <summary>
        /// Builds the cached list only when it is null and then hands out that same list instance,
        /// so callers see whatever order GetSortChannels last gave it.
        /// </summary>
        public List<Channel> Fill()
        {
            if (dataList == null)
            {
                dataList = data.Values.ToList();
            }
            return dataList;
        }

        public List<int> GetIdsList(Predicate<Channel> pred)
        {
            List<int> list = new List<int>();
            Fill();
            List<Channel> filteredList = null;
            // With no predicate the cached list is used directly, so every id is returned.
            if (pred == null)
                filteredList = dataList;
            else
                filteredList = dataList.FindAll(pred);
            foreach (var ent in filteredList)
            {
                list.Add(ent.id);
            }
            return list;

        }

        /// <summary>
        /// Returns the first channel FillData yields under the given filter, order and shuffle, or
        /// null when nothing matches.
        /// </summary>
        public Channel GetData(Predicate<Channel> pred, Comparison<Channel> comp = null, bool isShuffle = false)
        {

            List<Channel> list = FillData(pred, comp, 1, isShuffle);
            if (list.Count > 0) return list[0];
            else return null;
        }

        public List<Channel> FillData(Predicate<Channel> pred, Comparison<Channel> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<Channel> list = new List<Channel>();
            if (pred != null)
            {
                Fill();
                // Fast path: a single result with no ordering is taken with Find and skips the
                // full FindAll scan.
                if (limit == 1 && !isShuffle && comp == null)
                {
                    Channel ch = dataList.Find(pred);
                    if (ch != null)
                    {
                        list.Add(ch);
                    }
                }
                else
                {
                    list.AddRange(dataList.FindAll(pred));
                }
            }
            else
                list.AddRange(Fill());

            // Shuffling takes precedence, so comp is ignored when isShuffle is set.
            if (isShuffle)
                list.Shuffle();
            else
            if (comp != null)
                list.Sort(comp);

            // Trims only when limit is above 0; a limit of 0 or a negative value keeps the
            // whole list.
            if (limit > 0 && limit < list.Count)
                list.RemoveRange(limit, list.Count - limit);

            return list;
        }
        public delegate void UpdateFunction(Channel obj);

        /// <summary>
        /// Runs the callback on the stored Channel objects themselves, so every change is visible
        /// through the dictionary; neither the cache nor isSorted is reset.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<Channel> pred)
        {
            Fill();
            List<Channel> filteredList = null;
            if (pred == null)
                filteredList = dataList;
            else
                filteredList = dataList.FindAll(pred);



            if (_updateFunc != null)
            {
                foreach (var ent in filteredList)
                {
                    _updateFunc(ent);
                }
            }

        }
        public void DeleteData(Predicate<Channel> pred)
        {
            Fill();
            List<Channel> filteredList = null;
            if (pred == null)
                filteredList = dataList;
            else
                filteredList = dataList.FindAll(pred);

            // Delete nulls the dataList field but never modifies the list being iterated, so this
            // loop can run over every match without breaking its enumeration.
            foreach (var ent in filteredList)
            {

                Delete(ent);
            }


        }

        /// <summary>
        /// The GetBy* methods return the first channel whose field equals the argument, in
        /// dictionary enumeration order, or null when none does; money is compared with exact float
        /// equality.
        /// </summary>
        public Channel GetByName(string _name)
        {
            foreach (var ent in data)
            {
                if (ent.Value.name == _name)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByOwner(YoutuberID _owner)
        {
            foreach (var ent in data)
            {
                if (ent.Value.owner == _owner)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByChannel_Type(ChannelType _channel_type)
        {
            foreach (var ent in data)
            {
                if (ent.Value.channel_type == _channel_type)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByChannel_Mode(ChannelMode _channel_mode)
        {
            foreach (var ent in data)
            {
                if (ent.Value.channel_mode == _channel_mode)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByYoutuber_Level(YoutuberLevel _youtuber_level)
        {
            foreach (var ent in data)
            {
                if (ent.Value.youtuber_level == _youtuber_level)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByViews(int _views)
        {
            foreach (var ent in data)
            {
                if (ent.Value.views == _views)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByFollowers(int _followers)
        {
            foreach (var ent in data)
            {
                if (ent.Value.followers == _followers)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByMoney(float _money)
        {
            foreach (var ent in data)
            {
                if (ent.Value.money == _money)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByAI_Level(string _AI_level)
        {
            foreach (var ent in data)
            {
                if (ent.Value.AI_level == _AI_level)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByRanking(int _ranking)
        {
            foreach (var ent in data)
            {
                if (ent.Value.ranking == _ranking)
                    return ent.Value;
            }

            return null;
        }
        public Channel GetByNum_Videos(int _num_videos)
        {
            foreach (var ent in data)
            {
                if (ent.Value.num_videos == _num_videos)
                    return ent.Value;
            }

            return null;
        }

        /// <summary>
        /// The GetLastBy* methods scan every entry and keep the last match in enumeration order, or
        /// null when none matches.
        /// </summary>
        public Channel GetLastByName(string _name)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.name == _name)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByOwner(YoutuberID _owner)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.owner == _owner)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByChannel_Type(ChannelType _channel_type)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.channel_type == _channel_type)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByChannel_Mode(ChannelMode _channel_mode)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.channel_mode == _channel_mode)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByYoutuber_Level(YoutuberLevel _youtuber_level)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.youtuber_level == _youtuber_level)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByViews(int _views)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.views == _views)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByFollowers(int _followers)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.followers == _followers)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByMoney(float _money)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.money == _money)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByAI_Level(string _AI_level)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.AI_level == _AI_level)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByRanking(int _ranking)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.ranking == _ranking)
                    _ret = ent.Value;
            }

            return _ret;
        }
        public Channel GetLastByNum_Videos(int _num_videos)
        {
            Channel _ret = null;
            foreach (var ent in data)
            {
                if (ent.Value.num_videos == _num_videos)
                    _ret = ent.Value;
            }

            return _ret;
        }

        /// <summary>
        /// The FillBy* methods return a new list of every matching channel, which is empty when
        /// nothing matches.
        /// </summary>
        public List<Channel> FillByName(string _name)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.name == _name)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByOwner(YoutuberID _owner)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.owner == _owner)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByChannel_Type(ChannelType _channel_type)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.channel_type == _channel_type)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByChannel_Mode(ChannelMode _channel_mode)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.channel_mode == _channel_mode)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByYoutuber_Level(YoutuberLevel _youtuber_level)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.youtuber_level == _youtuber_level)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByViews(int _views)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.views == _views)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByFollowers(int _followers)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.followers == _followers)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByMoney(float _money)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.money == _money)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByAI_Level(string _AI_level)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.AI_level == _AI_level)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByRanking(int _ranking)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.ranking == _ranking)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }
        public List<Channel> FillByNum_Videos(int _num_videos)
        {
            List<Channel> _ret = new List<Channel>();
            foreach (var ent in data)
            {
                if (ent.Value.num_videos == _num_videos)
                    _ret.Add(ent.Value);
            }

            return _ret;
        }

        public List<Channel> GetSortChannels()
        {
            // The ordered copy is rebuilt when the cache has been cleared or isSorted was reset,
            // and is otherwise reused.
            if (dataList == null || isSorted == false)
            {
                dataList = ManagerSingleton<DataManager>.get.db.Channel.Fill();

                // Orders by the stored ranking field and does not recompute it, so
                // RecalculateRanking must run first for the order to reflect followers.
                dataList = dataList.OrderBy(c => c.ranking).ToList();
                isSorted = true;
            }

            return dataList;
        }
        /// <summary>
        /// Any new channel invalidates the ranking-ordered cache; the starting id is baseIndex (0
        /// by default) and Save then auto-increments it.
        /// </summary>
        Channel CreateChannel(YoutuberID owner, ChannelType type, ChannelMode mode, string name, string AI_Level, int followers, int ranking,
            int views, int videos, int baseIndex = 0)
        {
            isSorted = false;
            Channel _ch = new Channel();

            _ch.id = baseIndex;
            _ch.name = name;
            _ch.owner = owner;
            _ch.channel_type = type;

            _ch.money = 0;
            _ch.followers = followers;
            // The level is derived once here from the starting followers and is not updated later
            // in this class.
            _ch.youtuber_level = Channel.GetYoutuberLevel(followers);
            _ch.ranking = ranking;
            _ch.views = views;
            _ch.num_videos = videos;
            _ch.AI_level = AI_Level;
            _ch.channel_mode = mode;
            // Save stores this same object, so callers that rename or edit the returned channel
            // are changing the stored record.
            Save(_ch);
            return _ch;
        }

        public Channel Initialize(List<Youtuber> youtubers)
        {
            // The configured number of random rivals decides the player's starting rank, one place
            // below all of them.
            int count = db.GameBalance.InitializeNumRandomYoutubers.value;

            ChannelType type = ChannelType.utube;
            ChannelMode mode = ChannelMode.Gaming;
            int followers = (int)ManagerSingleton<DataManager>.get.db.GoalsBalance.Min_subs.value;
            int ranking = count + 1;
            int views = 0;
            int videos = 0;
            string name = "My channel";
            string AI = "";
            // The player's channel starts at Min_subs followers with zero views and videos, and
            // its empty AI level keeps ProcessDailyAI from growing it.
            Channel _myChannel = CreateChannel(YoutuberID.you, type, mode, name, AI, followers, ranking, views, videos);

            ChannelMode[] channelModes = new ChannelMode[] { ChannelMode.Cooking, ChannelMode.Gaming, ChannelMode.Fashion };

            string[] IA = new string[] { "A", "B", "C" };
            db.ChannelGeneration.Fill().ForEach(gen =>
            {
                // Each generation row splits its max_init_subs evenly across its num_youtubers
                // rivals using integer division.
                int div_subs_per_generation = gen.max_init_subs / gen.num_youtubers;

                for (int i = 0; i < gen.num_youtubers; i++)
                {
                    // Cuts a random 5–29% from the per-rival share and scales it by position, so
                    // later rivals in a row start larger. Example: max_init_subs 1000 and
                    // num_youtubers 4 give 250; a 10% cut leaves 225, so i=0 gets 225 and i=3 gets
                    // 900.
                    followers = (div_subs_per_generation - (int)(div_subs_per_generation * UnityEngine.Random.Range(5, 30) / 100f)) * (i + 1);
                    // The returned index picks tier A, B or C from IA, using the weights 8, 22 and
                    // 70.
                    int idAI = MathHelpers.WeightedRandom(new int[] { 8, 22, 70 });
                    string aiType = IA[idAI];
                    videos = GetVideos(followers);
                    // The previous channel's views are passed in as a floor, so each rival created
                    // here has at least as many views as the one before it.
                    views = GetViews(followers, views);
                    Channel _ch = CreateChannel(YoutuberID.Random, type, channelModes[UnityEngine.Random.Range(0, 3)
                    ], name, aiType, followers, 1, views, videos);
                 

                    // Renamed after Save because the id used for the youtuber name is only final
                    // once Save has run.
                    _ch.name = GetChannelName(db.Youtuber.GetYoutuberName(YoutuberID.Random, _ch.id));
                }
            });

            foreach (var owner in youtubers)
            {
                // Each listed youtuber starts within ±10% of its InicialFollowers; Random.Range on
                // floats can return either bound.
                followers = (int)(owner.InicialFollowers * UnityEngine.Random.Range(0.9f, 1.1f));
                // These channels start from the views and videos left over from the last rival and
                // are always tier A.
                Channel _channel = CreateChannel(owner.id, type, channelModes[UnityEngine.Random.Range(0, 3)], name, "A", followers, 1, views, videos);
                _channel.name = GetChannelName(db.Youtuber.GetYoutuberName(owner.id, 0));
                // Videos and views are then recomputed with those leftover values acting as
                // minimums.
                _channel.num_videos = GetVideos(_channel.followers, _channel.num_videos);
                _channel.views = GetViews(_channel.followers, views);
            }
            
            // Simulates one day for every rival and reranks everything, replacing the placeholder
            // ranks of 1 and count+1 set above.
            ProcessDailyAI();

            return _myChannel;
        }

        /// <summary>
        /// Views grow as followers raised to an exponent: rand1 and rand2 are drawn from the
        /// GameBalance ranges scaled by 0.00001, and SetRange combines them with followers and the
        /// MinChannelSubs/MaxChannelSubs bounds. Example: 10000 followers with an exponent of 1.2
        /// gives about 63096 views.
        /// </summary>
        public int GetViews(int followers, int views = 0)
        {
            float rand1 = UnityEngine.Random.Range(ManagerSingleton<DataManager>.get.db.GameBalance.MinRandForMinViews.value * 0.00001f, 
                ManagerSingleton<DataManager>.get.db.GameBalance.MaxRandForMinViews.value * 0.00001f);
            float rand2 = UnityEngine.Random.Range(ManagerSingleton<DataManager>.get.db.GameBalance.MinRandForMaxViews.value * 0.00001f,
               ManagerSingleton<DataManager>.get.db.GameBalance.MaxRandForMaxViews.value * 0.00001f);

            float res = MathHelpers.SetRange(followers, ManagerSingleton<DataManager>.get.db.GameBalance.MinChannelSubs.value, 
                ManagerSingleton<DataManager>.get.db.GameBalance.MaxChannelSubs.value
                , rand1, rand2);
            long needview = (long)Mathf.Pow(followers, res);

            // The result is capped at VideoViewsMax and then raised to the views floor, so the
            // floor wins when it is above the cap.
            long videoViews = needview > ManagerSingleton<DataManager>.get.db.GameBalance.VideoViewsMax.value ? 
                ManagerSingleton<DataManager>.get.db.GameBalance.VideoViewsMax.value : (long)Mathf.Pow(followers, res);
            if (videoViews < views)
                videoViews = views;
            return (int)videoViews;
        }

        /// <summary>
        /// The video count is followers raised to a random exponent taken from the VideosRand range
        /// scaled by 0.001. Example: 10000 followers with an exponent of 0.5 give 100, but never
        /// fewer than the videos floor or 1.
        /// </summary>
        public int GetVideos(int followers, int videos = 1)
        {
            float rand1 = UnityEngine.Random.Range(ManagerSingleton<DataManager>.get.db.GameBalance.VideosRandMin.value * 0.001f,
                ManagerSingleton<DataManager>.get.db.GameBalance.VideosRandMax.value * 0.001f);
            int numvideos = (int)Mathf.Pow(followers, rand1);
            if (numvideos < videos)
                numvideos = videos;
            // With 0 followers the power is 0 for a positive exponent, so the count falls back to
            // the floor, or at least 1.
            if (numvideos < 1)
                numvideos = 1;
            return numvideos;
        }

        /// <summary>
        /// Appends two randomly generated channel-name parts to the youtuber's name, separated by a
        /// space.
        /// </summary>
        string GetChannelName(string youtuber_name)
        {
            return youtuber_name + " " + ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(GeneratedNameType.ChannelName, 2);
        }
        public void ProcessDailyAI(bool recalc = true)
        {
            foreach (var ent in Fill())
            {
                // Skips the player's channel and any channel with an empty AI level, which is how
                // the player and AI-free channels stay frozen.
                if (ent.AI_level != "" && ent.owner != YoutuberID.you)
                {
                    if (ent.AI_level == "A")
                    {
                        ent.followers = GetTotalSubsNewDay(db.GameBalance.Ranking_MinDailySubs_YoutuberA.value,
                            db.GameBalance.Ranking_MaxDailySubs_YoutuberA.value, ent.followers);
                    }
                    else if (ent.AI_level == "B")
                    {
                        ent.followers = GetTotalSubsNewDay(db.GameBalance.Ranking_MinDailySubs_YoutuberB.value,
                           db.GameBalance.Ranking_MaxDailySubs_YoutuberB.value, ent.followers);
                    }
                    else if (ent.AI_level == "C")
                    {
                        ent.followers = GetTotalSubsNewDay(db.GameBalance.Ranking_MinDailySubs_YoutuberC.value,
                           db.GameBalance.Ranking_MaxDailySubs_YoutuberC.value, ent.followers);
                    }
                    // Runs for every AI channel, including levels other than A, B or C, whose
                    // followers stay the same; the current values act as floors, so videos and
                    // views never drop.
                    ent.num_videos = GetVideos(ent.followers, ent.num_videos);
                    ent.views = GetViews(ent.followers, ent.views);
                }
            }

            // Passing false leaves the stored rankings as they were, for callers that rerank later
            // themselves.
            if (recalc)
                RecalculateRanking();
        }

        /// <summary>
        /// Adds followers raised to a random exponent between min/100 and max/100. Example: 10000
        /// followers with an exponent of 0.5 gain 100, and the total is capped at 9999999.
        /// </summary>
        int GetTotalSubsNewDay(int min, int max, int currentFollowers)
        {
            float rand = UnityEngine.Random.Range(min / 100f, max / 100f);
            int increment = (int)Mathf.Pow(currentFollowers, rand);
            currentFollowers += increment;
            if (currentFollowers > 9999999)
                currentFollowers = 9999999;


            return currentFollowers;
        }
        public void RecalculateRanking()
        {
            isSorted = false;
            // Sorts a new list in descending order of followers, so the cached list keeps its
            // order; List.Sort does not promise any order among tied channels.
            List<Channel> chs = FillData(null, (a, b) => { return b.followers.CompareTo(a.followers); });
            for (int i = 0; i < chs.Count; i++)
            {
                // Rankings are 1-based and consecutive, so the channel with the most followers
                // gets 1.
                chs[i].ranking = i + 1;
            }
        }

        /// <summary>
        /// Returns the stored ranking of the first channel owned by that id in ranking order.
        /// </summary>
        public int GetRankingPos(YoutuberID youtuber_id)
        {
            Channel _ch = GetSortChannels().Find(c => { return c.owner == youtuber_id; });
            if (_ch != null)
            {
                return _ch.ranking;
            }

            // A youtuber with no channel gets the same position the player's channel starts at,
            // one below all random rivals.
            return db.GameBalance.InitializeNumRandomYoutubers.value + 1;
        }

        public YoutuberID GetBySortRankPos(int rank)
        {
            List<Channel> lst = GetSortChannels();
            int maxChannel = lst.Count;
            // Out-of-range ranks are clamped to the first or last channel, so rank 0 gives index 0
            // and rank 500 among 20 channels gives index 19; at least one channel must be stored.
            int index = Mathf.Clamp(rank - 1, 0, maxChannel - 1);
            return lst[index].owner;
        }
    }
}
