/*
 * Keeps every Video row in memory in a dictionary keyed by id, which is the authority for what
 * exists, plus a lazily built list (dataList) that serves as a cached view for predicate queries.
 * Rows arrive through FillTranslator and AddParseData while loading and change through Save and
 * Delete. Every change to the dictionary drops the cached list, so the next Fill rebuilds it from
 * current data. A large family of lookups scans the dictionary for one field equal to a value and
 * returns the first match, the last match or all matches. Three coroutines spread cleanup over
 * frames: freeing clip textures of published videos, deleting ended or flagged videos, and
 * removing clip images no longer referenced by any video, clip or trend variation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
    /// <summary>
    /// Table of Video rows backed by the data dictionary and the inherited dataList cache. Changes
    /// should go through Save, Delete, DeleteData or Clean, because only those keep the cache in
    /// step with the dictionary. The lookups read the dictionary directly and never touch the
    /// cache.
    /// </summary>
    public class VideoDAO : DAOTable<Video>
    {
        /// <summary>
        /// Callback that UpdateData runs on each selected video; it receives the stored object
        /// itself, so any field it changes is changed in the table immediately without a Save.
        /// </summary>
        public delegate void UpdateFunction(Video obj);

        /// <summary>
        /// The DAO passed to the constructor; inside this class it is only handed on to the Video
        /// deletion helpers called by the cleanup coroutines.
        /// </summary>
        private DAO db;

        /// <summary>
        /// Rows keyed by their id, so a second row or save with an id already present replaces the
        /// earlier object instead of adding a duplicate.
        /// </summary>
        private Dictionary<int, Video> data;

        /// <summary>
        /// Real-time budget for one frame slice of the cleanup coroutines: 60/1380 ≈ 0.0435
        /// seconds. Once the work since the last yield exceeds it, the coroutine waits for the end
        /// of the frame before continuing.
        /// </summary>
        private const float MAX_TIME_LOADING = 60f / 1380f;

        /// <summary>
        /// Grace period added to a video's endvideo_time before RemoveEndedVideos deletes it,
        /// measured in the units of the TimeManager clock it is compared against.
        /// </summary>
        private const float TIME_TO_KEEP_ENDED_VIDEOS = 1f;

        /// <summary>
        /// Builds an empty table. Rows are filled later by the loading calls (FillTranslator,
        /// AddParseData) or by Save.
        /// </summary>
        public VideoDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, Video>();
            // A null cache means "not built yet"; Fill builds it from the dictionary on first use.
            dataList = null;
            // Init must run here because it sets the table name and the writable flag that Save
            // and Delete check.
            Init();
        }

        /// <summary>
        /// Sets the inherited table settings: the name "Video" and a writable table. Because
        /// isReadOnly is false, the exceptions in Save and Delete are not raised unless something
        /// later sets the flag to true.
        /// </summary>
        protected override void Init()
        {
            tableName = "Video";
            isReadOnly = false;
        }

        /// <summary>
        /// Lets a throwaway Video map a column-name header string into translator, the index array
        /// that AddParseData later passes back to Video.ParseData; it returns whatever
        /// Video.FillTranslator reports.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
        {
            Video video = new Video();
            return video.FillTranslator(campos, translator);
        }

        /// <summary>
        /// Parses one loaded text line into a new Video using the translator built by
        /// FillTranslator, then stores it under its id.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            Video video = new Video();
            if (!video.ParseData(lineData, translator, numberOfFields)) return;
            // Indexer assignment, not Add, so duplicate ids in the input do not throw; the later
            // line wins.
            data[video.id] = video;
            // Keeps the auto-increment counter at the highest id seen, so ids handed out after
            // loading continue past the loaded rows. Loading ids 3, 7 and 5 leaves au at 7.
            if (video.id > au)
            {
                au = video.id;
            }
        }

        /// <summary>
        /// Returns a new list on every call, unlike Fill, which hands back the shared cached list.
        /// Callers may change this one without affecting the table.
        /// </summary>
        public override List<Video> GetListData()
        {
            return data.Values.ToList();
        }

        /// <summary>
        /// Asks a blank Video for its column-name header, the counterpart of the string
        /// FillTranslator reads.
        /// </summary>
        public override string GetColumnNamesFormat()
        {
            Video video = new Video();
            return video.GetColumnNames();
        }

        /// <summary>
        /// Empties the table and drops the cache. The au counter is not reset here, so ids issued
        /// after a Clean keep counting from the old maximum.
        /// </summary>
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        /// <summary>
        /// Does nothing: AddParseData has already stored each row as it was read, so no post-load
        /// step exists for this table.
        /// </summary>
        public override void FinishLoad()
        {
        }

        /// <summary>
        /// Passes the current counter to the video and stores the counter value it returns, so the
        /// next call starts from the updated value.
        /// </summary>
        private void AutoIncrement(Video o)
        {
            au = o.AutoIncrement(au);
        }

        /// <summary>
        /// Inserts or replaces a video by id. With autoinc true the video's AutoIncrement runs
        /// first against the table counter. With autoinc false the video's existing id is used as
        /// is, and a clash with a stored id overwrites that row.
        /// </summary>
        public virtual void Save(Video o, bool autoinc = true)
        {
            if (isReadOnly)
            {
                // A read-only table refuses every write before anything is changed.
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }
            if (autoinc)
            {
                AutoIncrement(o);
            }
            // Storing happens after auto-increment so the dictionary key is the id the video ends
            // up with.
            data[o.id] = o;
            // Dropping the cache makes the next Fill include this video; without it, predicate
            // queries would keep returning the old list.
            dataList = null;
        }

        /// <summary>
        /// Removes the stored row whose id equals o.id and returns true, or returns false when no
        /// such id exists. Matching is by id only, so a different object that shares the id removes
        /// the stored one.
        /// </summary>
        public virtual bool Delete(Video o)
        {
            if (isReadOnly)
            {
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                // The cache is dropped only when something was actually removed, so a failed
                // delete keeps the current list.
                dataList = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Direct dictionary lookup by primary key; returns null when the id is absent.
        /// </summary>
        public Video GetByID(int _pk)
        {
            Video value = null;
            data.TryGetValue(_pk, out value);
            return value;
        }

        /// <summary>
        /// Returns the shared cached list, building it from the dictionary only when it is null.
        /// Callers get the same list object until the next Save, Delete or Clean, so adding to or
        /// removing from it changes what later queries see.
        /// </summary>
        public List<Video> Fill()
        {
            if (dataList == null)
            {
                dataList = data.Values.ToList();
            }
            return dataList;
        }

        /// <summary>
        /// Collects the ids of videos that match pred, or of all videos when pred is null, in
        /// cached-list order. The result is a new list, so changing it does not touch the table.
        /// </summary>
        public List<int> GetIdsList(Predicate<Video> pred)
        {
            List<int> ids = new List<int>();
            // Fill is called for its side effect of building dataList; the branches below read the
            // field directly.
            Fill();
            List<Video> matches = null;
            if (pred == null)
            {
                matches = dataList;
            }
            else
            {
                matches = dataList.FindAll(pred);
            }
            foreach (Video item in matches)
            {
                ids.Add(item.id);
            }
            return ids;
        }

        /// <summary>
        /// Returns the first video that FillData yields with a limit of one, or null when nothing
        /// matches. Without comp or shuffle this is the first match in cached-list order; with comp
        /// it is the smallest under comp; with isShuffle it is a random match.
        /// </summary>
        public Video GetData(Predicate<Video> pred, Comparison<Video> comp = null, bool isShuffle = false)
        {
            List<Video> list = FillData(pred, comp, 1, isShuffle);
            if (list.Count > 0)
                return list[0];
            return null; 
        }

        /// <summary>
        /// General query over the cached list. It filters by pred (null keeps all), then either
        /// shuffles or sorts, then trims to limit when limit is positive. Shuffle takes precedence,
        /// so comp is ignored when isShuffle is true. A limit of 0 or below means no limit. The
        /// returned list is always new, never the cache itself.
        /// </summary>
        public List<Video> FillData(Predicate<Video> pred, Comparison<Video> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<Video> list = new List<Video>();
            if (pred != null)
            {
                Fill();
                // With a limit of one and no reordering, only the first match can survive, so Find
                // stops at it instead of collecting every match.
                if (limit == 1 && !isShuffle &&  comp == null)
                {
                    //only return the first data
                    Video video = dataList.Find(pred);
                    if (video != null)
                        list.Add(video);
                }
                else
                {
                    // Every match is needed here because sorting or shuffling must see all
                    // candidates before the list is trimmed.
                    list.AddRange(dataList.FindAll(pred));
                }               
            }
            else
            {
                // Copies the cache instead of returning it, so the shuffle, sort and trim below
                // never change the shared list. This path has no early stop, so with a null pred
                // and a limit of one all rows are copied and then trimmed.
                list.AddRange(Fill());
            }
            if (isShuffle)
            {
                // Shuffle is an extension method on List; once shuffling is chosen, comp is not
                // applied.
                list.Shuffle();
            }
            else if (comp != null)
            {
                list.Sort(comp);
            }
            // Trims from the end. With limit 3 and 10 matches, RemoveRange(3, 7) leaves the first
            // three.
            if (limit > 0 && limit < list.Count)
            {
                list.RemoveRange(limit, list.Count - limit);
            }
            return list;
        }

        /// <summary>
        /// Runs _updateFunc on every video that matches pred, or on all videos when pred is null.
        /// The objects are the stored ones, so changes take effect in place. A null callback makes
        /// the call do nothing beyond building the cache.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<Video> pred)
        {
            Fill();
            List<Video> list = null;
            if (pred == null)
            {
                // With no filter, the loop walks the cached list itself; the local reference keeps
                // that list even if the callback saves and the field is reset.
                list = dataList;
            }
            else
            {
                list = dataList.FindAll(pred);
            }
            if (_updateFunc != null)
            {
                foreach (Video item in list)
                {
                    _updateFunc(item);
                }
            }
        }

        /// <summary>
        /// Deletes every video that matches pred, or all videos when pred is null, by calling
        /// Delete on each one.
        /// </summary>
        public void DeleteData(Predicate<Video> pred)
        {
            Fill();
            List<Video> list = null;
            if (pred == null)
            {
                // With no filter, this is the cached list itself, and each Delete sets dataList to
                // null.
                list = dataList;
            }
            else
            {
                list = dataList.FindAll(pred);
            }
            // Iteration stays valid because Delete removes from the dictionary and only reassigns
            // dataList; it never changes the list object held in the local variable.
            foreach (Video item in list)
            {
                Delete(item);
            }
        }

        /// <summary>
        /// First video, in the dictionary's enumeration order, whose is_deleted equals the
        /// argument; null when none match. All GetBy lookups below follow this pattern: a full scan
        /// of the dictionary that stops at the first equal field. With videos enumerated as ids 1,
        /// 2, 3 and scores 5, 9, 5, GetByScore(5) returns id 1.
        /// </summary>
        public Video GetByIs_Deleted(bool _is_deleted)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.is_deleted == _is_deleted)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// String equality compares contents, so two different string objects with the same text
        /// match. A null argument matches only videos whose title is null.
        /// </summary>
        public Video GetByTitle(string _title)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.title == _title)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact integer match on score; no range or nearest-value search is done.
        /// </summary>
        public Video GetByScore(int _score)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score == _score)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByScore_Recording(int _score_recording)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_recording == _score_recording)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByScore_Editor(int _score_editor)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_editor == _score_editor)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByScore_Trending(int _score_trending)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_trending == _score_trending)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByScore_Item(int _score_item)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_item == _score_item)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Float fields are compared with ==, so only a bit-for-bit equal time matches. A value
        /// computed in a different way, even if it prints the same, may not match.
        /// </summary>
        public Video GetByCreate_Time(float _create_time)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.create_time == _create_time)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByStart_Edit_Time(float _start_edit_time)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.start_edit_time == _start_edit_time)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByEnd_Edit_Time(float _end_edit_time)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.end_edit_time == _end_edit_time)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same field that RemoveEndedVideos adds its grace period to.
        /// </summary>
        public Video GetByEndvideo_Time(float _endvideo_time)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.endvideo_time == _endvideo_time)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByPublish_Time(float _publish_time)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.publish_time == _publish_time)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByLastupdate_Time(float _lastupdate_time)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastupdate_time == _lastupdate_time)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Enum equality on the publish state. This is the same field the cleanup coroutines test
        /// for Published and Ended.
        /// </summary>
        public Video GetByState(VideoPublishState _state)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.state == _state)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByFollowers(int _followers)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.followers == _followers)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByViews(int _views)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views == _views)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact float match on money, under the same equality rule as the time lookups.
        /// </summary>
        public Video GetByMoney(float _money)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.money == _money)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns only one video for the channel; FillById_Channel collects all of them.
        /// </summary>
        public Video GetById_Channel(int _id_channel)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.id_channel == _id_channel)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByNum_Clips(int _num_clips)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_clips == _num_clips)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByCurve(int _curve)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.curve == _curve)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByScreenplay(string _screenplay)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.screenplay == _screenplay)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByRecord_Difficulty(RecordDifficulty _record_difficulty)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.record_difficulty == _record_difficulty)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByPupularity_Points(int _pupularity_points)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.pupularity_points == _pupularity_points)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact string match on the whole miniature_id, whereas RemoveObsoleteVideoClips tests
        /// miniature ids by prefix.
        /// </summary>
        public Video GetByMiniature_Id(string _miniature_id)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.miniature_id == _miniature_id)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByMiniature_Overlay_Id(string _miniature_overlay_id)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.miniature_overlay_id == _miniature_overlay_id)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByClickbait_Id(int _clickbait_id)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.clickbait_id == _clickbait_id)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByEffect(VideoEffect _effect)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.effect == _effect)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByEffect_Data(string _effect_data)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.effect_data == _effect_data)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByLikes(int _likes)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.likes == _likes)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByDislikes(int _dislikes)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.dislikes == _dislikes)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetById_Edit_Work(int _id_edit_work)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.id_edit_work == _id_edit_work)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByViews_Followers(int _views_followers)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views_followers == _views_followers)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByViews_Organic(int _views_organic)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views_organic == _views_organic)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByNew_Followers_Hidden(int _new_followers_hidden)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.new_followers_hidden == _new_followers_hidden)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike money, money_hidden is an int, so the argument is an int.
        /// </summary>
        public Video GetByMoney_Hidden(int _money_hidden)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.money_hidden == _money_hidden)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Boolean lookups split the table in two; passing false returns the first video whose flag
        /// is off.
        /// </summary>
        public Video GetByIs_New(bool _is_new)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.is_new == _is_new)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByNot_Monetizable(bool _not_monetizable)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.not_monetizable == _not_monetizable)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByCopyright(bool _copyright)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.copyright == _copyright)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByCopyright_Takedown_Time(float _copyright_takedown_time)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.copyright_takedown_time == _copyright_takedown_time)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByAudio_Postproduced(bool _audio_postproduced)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.audio_postproduced == _audio_postproduced)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByLastday_Followers(int _lastDay_followers)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_followers == _lastDay_followers)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByLastday_Views(int _lastDay_views)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_views == _lastDay_views)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByLastday_Money(float _lastDay_money)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_money == _lastDay_money)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByClip_Connection_Rate(float _clip_connection_rate)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.clip_connection_rate == _clip_connection_rate)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByAll_Clips_Connected(bool _all_clips_connected)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.all_clips_connected == _all_clips_connected)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByAverage_Time_Left_Recording_Percent(float _average_time_left_recording_percent)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.average_time_left_recording_percent == _average_time_left_recording_percent)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetBySituations_Not_Responded(bool _situations_not_responded)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.situations_not_responded == _situations_not_responded)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByStarting_Render_Points(int _starting_render_points)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.starting_render_points == _starting_render_points)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByEnding_Render_Points(int _ending_render_points)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.ending_render_points == _ending_render_points)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByNum_Effects_Used(int _num_effects_used)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_effects_used == _num_effects_used)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByNum_Clips_Final(int _num_clips_final)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_clips_final == _num_clips_final)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByGood_Start_Clip(bool _good_start_clip)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.good_start_clip == _good_start_clip)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByGood_End_Clip(bool _good_end_clip)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.good_end_clip == _good_end_clip)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public Video GetByScreenplay_Name(string _screenplay_name)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.screenplay_name == _screenplay_name)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Last single-result lookup; like the others, it returns null on an empty table.
        /// </summary>
        public Video GetByNum_Audio_Stars(int _num_audio_stars)
        {
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_audio_stars == _num_audio_stars)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the last match instead of the first: the scan never stops early and overwrites
        /// result on each match, so the final assignment wins. All GetLastBy lookups below work
        /// this way. With ids enumerated 1, 2, 3 and is_deleted true, false, true,
        /// GetLastByIs_Deleted(true) returns id 3. "Last" means last in the dictionary's
        /// enumeration order.
        /// </summary>
        public Video GetLastByIs_Deleted(bool _is_deleted)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.is_deleted == _is_deleted)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Always scans the whole table even after a match; it returns null only if no title equals
        /// the argument.
        /// </summary>
        public Video GetLastByTitle(string _title)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.title == _title)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByScore(int _score)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score == _score)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByScore_Recording(int _score_recording)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_recording == _score_recording)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByScore_Editor(int _score_editor)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_editor == _score_editor)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByScore_Trending(int _score_trending)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_trending == _score_trending)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByScore_Item(int _score_item)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_item == _score_item)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Exact float equality again, so a creation time read back from another source must be the
        /// identical value to match.
        /// </summary>
        public Video GetLastByCreate_Time(float _create_time)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.create_time == _create_time)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByStart_Edit_Time(float _start_edit_time)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.start_edit_time == _start_edit_time)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByEnd_Edit_Time(float _end_edit_time)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.end_edit_time == _end_edit_time)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByEndvideo_Time(float _endvideo_time)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.endvideo_time == _endvideo_time)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByPublish_Time(float _publish_time)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.publish_time == _publish_time)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByLastupdate_Time(float _lastupdate_time)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastupdate_time == _lastupdate_time)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last video in enumeration order that has the given publish state.
        /// </summary>
        public Video GetLastByState(VideoPublishState _state)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.state == _state)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByFollowers(int _followers)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.followers == _followers)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByViews(int _views)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views == _views)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByMoney(float _money)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.money == _money)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last video of the given channel. Compare this with GetById_Channel, which returns the
        /// first.
        /// </summary>
        public Video GetLastById_Channel(int _id_channel)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.id_channel == _id_channel)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByNum_Clips(int _num_clips)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_clips == _num_clips)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByCurve(int _curve)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.curve == _curve)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByScreenplay(string _screenplay)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.screenplay == _screenplay)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByRecord_Difficulty(RecordDifficulty _record_difficulty)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.record_difficulty == _record_difficulty)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByPupularity_Points(int _pupularity_points)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.pupularity_points == _pupularity_points)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Whole-string comparison of miniature_id; a null argument matches only videos with a null
        /// miniature_id.
        /// </summary>
        public Video GetLastByMiniature_Id(string _miniature_id)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.miniature_id == _miniature_id)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByMiniature_Overlay_Id(string _miniature_overlay_id)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.miniature_overlay_id == _miniature_overlay_id)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByClickbait_Id(int _clickbait_id)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.clickbait_id == _clickbait_id)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByEffect(VideoEffect _effect)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.effect == _effect)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByEffect_Data(string _effect_data)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.effect_data == _effect_data)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByLikes(int _likes)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.likes == _likes)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByDislikes(int _dislikes)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.dislikes == _dislikes)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastById_Edit_Work(int _id_edit_work)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.id_edit_work == _id_edit_work)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByViews_Followers(int _views_followers)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views_followers == _views_followers)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByViews_Organic(int _views_organic)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views_organic == _views_organic)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByNew_Followers_Hidden(int _new_followers_hidden)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.new_followers_hidden == _new_followers_hidden)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByMoney_Hidden(int _money_hidden)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.money_hidden == _money_hidden)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByIs_New(bool _is_new)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.is_new == _is_new)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByNot_Monetizable(bool _not_monetizable)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.not_monetizable == _not_monetizable)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByCopyright(bool _copyright)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.copyright == _copyright)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByCopyright_Takedown_Time(float _copyright_takedown_time)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.copyright_takedown_time == _copyright_takedown_time)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByAudio_Postproduced(bool _audio_postproduced)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.audio_postproduced == _audio_postproduced)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByLastday_Followers(int _lastDay_followers)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_followers == _lastDay_followers)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByLastday_Views(int _lastDay_views)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_views == _lastDay_views)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByLastday_Money(float _lastDay_money)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_money == _lastDay_money)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByClip_Connection_Rate(float _clip_connection_rate)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.clip_connection_rate == _clip_connection_rate)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByAll_Clips_Connected(bool _all_clips_connected)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.all_clips_connected == _all_clips_connected)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByAverage_Time_Left_Recording_Percent(float _average_time_left_recording_percent)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.average_time_left_recording_percent == _average_time_left_recording_percent)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastBySituations_Not_Responded(bool _situations_not_responded)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.situations_not_responded == _situations_not_responded)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByStarting_Render_Points(int _starting_render_points)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.starting_render_points == _starting_render_points)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByEnding_Render_Points(int _ending_render_points)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.ending_render_points == _ending_render_points)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByNum_Effects_Used(int _num_effects_used)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_effects_used == _num_effects_used)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByNum_Clips_Final(int _num_clips_final)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_clips_final == _num_clips_final)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByGood_Start_Clip(bool _good_start_clip)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.good_start_clip == _good_start_clip)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByGood_End_Clip(bool _good_end_clip)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.good_end_clip == _good_end_clip)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        public Video GetLastByScreenplay_Name(string _screenplay_name)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.screenplay_name == _screenplay_name)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last of the GetLastBy family; no match, or an empty table, gives null.
        /// </summary>
        public Video GetLastByNum_Audio_Stars(int _num_audio_stars)
        {
            Video result = null;
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_audio_stars == _num_audio_stars)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Collects every video whose is_deleted equals the argument, in dictionary enumeration
        /// order, into a new list. All FillBy lookups below follow this pattern. No match gives an
        /// empty list, not null, and the results are the stored objects, not copies.
        /// </summary>
        public List<Video> FillByIs_Deleted(bool _is_deleted)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.is_deleted == _is_deleted)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// String content equality decides membership; videos with a null title are included only
        /// when the argument is null.
        /// </summary>
        public List<Video> FillByTitle(string _title)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.title == _title)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns all videos whose score equals the argument exactly. Use FillData with a
        /// predicate for ranges.
        /// </summary>
        public List<Video> FillByScore(int _score)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score == _score)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByScore_Recording(int _score_recording)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_recording == _score_recording)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByScore_Editor(int _score_editor)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_editor == _score_editor)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByScore_Trending(int _score_trending)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_trending == _score_trending)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByScore_Item(int _score_item)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.score_item == _score_item)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Exact float equality on create_time; videos created at nearly the same time are not
        /// grouped together.
        /// </summary>
        public List<Video> FillByCreate_Time(float _create_time)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.create_time == _create_time)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByStart_Edit_Time(float _start_edit_time)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.start_edit_time == _start_edit_time)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByEnd_Edit_Time(float _end_edit_time)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.end_edit_time == _end_edit_time)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByEndvideo_Time(float _endvideo_time)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.endvideo_time == _endvideo_time)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByPublish_Time(float _publish_time)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.publish_time == _publish_time)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByLastupdate_Time(float _lastupdate_time)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastupdate_time == _lastupdate_time)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// All videos in one publish state; this reads the dictionary directly instead of the
        /// cached list that FillData uses.
        /// </summary>
        public List<Video> FillByState(VideoPublishState _state)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.state == _state)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByFollowers(int _followers)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.followers == _followers)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByViews(int _views)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views == _views)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByMoney(float _money)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.money == _money)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// All videos whose id_channel equals the argument, for example every video of one channel.
        /// </summary>
        public List<Video> FillById_Channel(int _id_channel)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.id_channel == _id_channel)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByNum_Clips(int _num_clips)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_clips == _num_clips)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByCurve(int _curve)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.curve == _curve)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByScreenplay(string _screenplay)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.screenplay == _screenplay)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByRecord_Difficulty(RecordDifficulty _record_difficulty)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.record_difficulty == _record_difficulty)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByPupularity_Points(int _pupularity_points)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.pupularity_points == _pupularity_points)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Collects videos whose whole miniature_id equals the argument; the prefix test in
        /// RemoveObsoleteVideoClips is separate from this one.
        /// </summary>
        public List<Video> FillByMiniature_Id(string _miniature_id)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.miniature_id == _miniature_id)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByMiniature_Overlay_Id(string _miniature_overlay_id)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.miniature_overlay_id == _miniature_overlay_id)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByClickbait_Id(int _clickbait_id)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.clickbait_id == _clickbait_id)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByEffect(VideoEffect _effect)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.effect == _effect)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByEffect_Data(string _effect_data)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.effect_data == _effect_data)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByLikes(int _likes)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.likes == _likes)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByDislikes(int _dislikes)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.dislikes == _dislikes)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillById_Edit_Work(int _id_edit_work)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.id_edit_work == _id_edit_work)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByViews_Followers(int _views_followers)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views_followers == _views_followers)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByViews_Organic(int _views_organic)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.views_organic == _views_organic)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByNew_Followers_Hidden(int _new_followers_hidden)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.new_followers_hidden == _new_followers_hidden)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByMoney_Hidden(int _money_hidden)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.money_hidden == _money_hidden)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByIs_New(bool _is_new)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.is_new == _is_new)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByNot_Monetizable(bool _not_monetizable)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.not_monetizable == _not_monetizable)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByCopyright(bool _copyright)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.copyright == _copyright)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Exact float match on the takedown time.
        /// </summary>
        public List<Video> FillByCopyright_Takedown_Time(float _copyright_takedown_time)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.copyright_takedown_time == _copyright_takedown_time)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByAudio_Postproduced(bool _audio_postproduced)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.audio_postproduced == _audio_postproduced)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByLastday_Followers(int _lastDay_followers)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_followers == _lastDay_followers)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByLastday_Views(int _lastDay_views)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_views == _lastDay_views)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByLastday_Money(float _lastDay_money)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.lastDay_money == _lastDay_money)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByClip_Connection_Rate(float _clip_connection_rate)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.clip_connection_rate == _clip_connection_rate)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByAll_Clips_Connected(bool _all_clips_connected)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.all_clips_connected == _all_clips_connected)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByAverage_Time_Left_Recording_Percent(float _average_time_left_recording_percent)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.average_time_left_recording_percent == _average_time_left_recording_percent)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillBySituations_Not_Responded(bool _situations_not_responded)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.situations_not_responded == _situations_not_responded)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByStarting_Render_Points(int _starting_render_points)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.starting_render_points == _starting_render_points)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByEnding_Render_Points(int _ending_render_points)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.ending_render_points == _ending_render_points)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByNum_Effects_Used(int _num_effects_used)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_effects_used == _num_effects_used)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByNum_Clips_Final(int _num_clips_final)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_clips_final == _num_clips_final)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByGood_Start_Clip(bool _good_start_clip)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.good_start_clip == _good_start_clip)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByGood_End_Clip(bool _good_end_clip)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.good_end_clip == _good_end_clip)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        public List<Video> FillByScreenplay_Name(string _screenplay_name)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.screenplay_name == _screenplay_name)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Last FillBy lookup; an empty table gives an empty list.
        /// </summary>
        public List<Video> FillByNum_Audio_Stars(int _num_audio_stars)
        {
            List<Video> list = new List<Video>();
            foreach (KeyValuePair<int, Video> item in data)
            {
                if (item.Value.num_audio_stars == _num_audio_stars)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Adds up the score of every clip in the list; an empty list gives 0. It reads only its
        /// argument and never the table.
        /// </summary>
        public int GetScore(List<VideoClip> clips)
        {
            int total = 0;
            foreach (VideoClip clip in clips)
            {
                total += clip.score;
            }
            return total;
        }

        /// <summary>
        /// Coroutine that frees the clip textures of every published video whose end_edit_time is
        /// earlier than the current TimeManager time. It processes videos one by one and yields at
        /// the end of a frame whenever the real-time budget is spent.
        /// </summary>
        public IEnumerator RemovePublishedVideoClips()
        {
            // Start of the current frame slice, in real seconds since startup, so time spent while
            // the game clock is paused still counts.
            float time = Time.realtimeSinceStartup;
            // One WaitForEndOfFrame instance is reused for every yield instead of a new one each
            // time.
            WaitForEndOfFrame endFrame = new WaitForEndOfFrame();

            // FillData with a predicate returns a new list, so changes made to the table while
            // textures are freed do not change which videos this loop visits.
            List<Video> publishedVideos = FillData(x => x.state == VideoPublishState.Published && x.end_edit_time < ManagerSingleton<TimeManager>.get.Time.Value);
            for (int i = 0; i < publishedVideos.Count; ++i)
            {
                Debug.Log("DELETE VIDEOCLIP TEXTURES " + publishedVideos[i].title);
                publishedVideos[i].DeleteVideoClipsTextures(db);
                // The budget is checked after each video, so every slice handles at least one
                // video even if that one alone is over budget. If each takes 0.01 s, the fifth
                // pushes elapsed time to 0.05 s, past ≈0.0435 s, and the coroutine yields after
                // it.
                if (Time.realtimeSinceStartup - time > MAX_TIME_LOADING)
                {
                    yield return endFrame;
                    // The timer restarts after the yield, so each frame gets a fresh budget.
                    time = Time.realtimeSinceStartup;
                }
            }
        }

        /// <summary>
        /// Coroutine that deletes every video flagged is_deleted, plus every Ended video whose
        /// grace period has run out, one at a time under the same per-frame budget.
        /// </summary>
        public IEnumerator RemoveEndedVideos()
        {
            float time = Time.realtimeSinceStartup;
            WaitForEndOfFrame endFrame = new WaitForEndOfFrame();

            // A video marked is_deleted is removed whatever its state or time. An Ended video goes
            // only once endvideo_time + 1 is strictly below the current time: with endvideo_time
            // 10, a time of 11.5 deletes it but a time of exactly 11 does not.
            List<Video> endedVideos = FillData(x => x.is_deleted || (x.state == VideoPublishState.Ended && (x.endvideo_time + TIME_TO_KEEP_ENDED_VIDEOS) < ManagerSingleton<TimeManager>.get.Time.Value));
            for (int i = 0; i < endedVideos.Count; ++i)
            {
                Debug.Log("DELETE VIDEO " + endedVideos[i].title);
                // The list was taken from FillData before the loop, so any table changes this call
                // makes do not disturb the iteration.
                endedVideos[i].DeleteVideo(db, true);
                // The same budget rule as RemovePublishedVideoClips applies: the check comes after
                // each deletion, and the yield hands the rest to later frames.
                if (Time.realtimeSinceStartup - time > MAX_TIME_LOADING)
                {
                    yield return endFrame;
                    time = Time.realtimeSinceStartup;
                }
            }
        }

        /// <summary>
        /// Coroutine that walks the clip image files in the save folder and removes each one that
        /// no video miniature, no VideoClip row and no trend variation refers to. It yields only
        /// after removals, under the real-time budget.
        /// </summary>
        public IEnumerator RemoveObsoleteVideoClips()
        {
            float time = Time.realtimeSinceStartup;
            WaitForEndOfFrame endFrame = new WaitForEndOfFrame();

            // Find all VideoClip images
            var textureFolder = VideoClip.GetTextureFolder();
            var textureName = VideoClip.GetTextureName();
            // The full folder path is the game's data folder with the clip texture subfolder
            // appended; the same folder name is passed on to RemoveTexture and IsImageBeingUsed.
            var textureFolderPath = ManagerSingleton<MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase>.get.GetDataFolder(MelroTia.GameManager.GameId) + textureFolder;
            // Starts as an empty array so that a missing folder falls through to the early exit
            // below instead of leaving files null.
            string[] files = new string[0];
            if (ManagerSingleton<MelroTia.SavedataSystem.Internal.FileManagerBase>.get.ExistsFolder(textureFolderPath))
                files = ManagerSingleton<MelroTia.SavedataSystem.Internal.FileManagerBase>.get.GetFiles(textureFolderPath, "*");
            
            // Nothing to scan: the coroutine ends at once, before any yield or table read.
            if (files == null || files.Length == 0)
                yield break;

            // Method 1: find all videos with matching miniature id
            var videos = Fill();

            // Method 2: find all clips with matching id
            var clips = ManagerSingleton<DataManager>.get.db.VideoClip.Fill();

            // For each image, remove it if it's not in videos or in VideoClip
            for (int f = 0; f < files.Length; ++f)
            {
                // Get clipId from filename
                var file = System.IO.Path.GetFileNameWithoutExtension(files[f]);
                // The clip id is the second underscore-separated part of the file name without its
                // extension. For example, "tex_42_3" splits into "tex", "42", "3", giving clipId
                // 42.
                var fileEntries = file.Split('_');
                int clipId;
                // Files with no underscore, or whose second part is not an integer, are never
                // removed.
                if (fileEntries.Length > 1 && int.TryParse(fileEntries[1], out clipId))
                {
                    // The prefix includes the trailing underscore, so clip 4 looks for textureName
                    // + "_4_" and a miniature id starting with textureName + "_42_" does not count
                    // as using it. videos is the cached list captured before the loop, and the
                    // loop keeps that same list across yields.
                    bool usedByVideo = videos.Exists(v => v.miniature_id != null && v.miniature_id.StartsWith(textureName + "_" + clipId + "_"));
                    // Any VideoClip row with this id keeps the file, whether or not a video refers
                    // to it.
                    bool usedByClips = clips.Exists(c => c.id == clipId);
                    // Trend variations are asked with the full file name, not just the clip id,
                    // since they may refer to an image by name.
                    bool usedByTrend = ManagerSingleton<DataManager>.get.db.TrendVariation.IsImageBeingUsed(textureFolder, file);
                    // The file is removed only when all three checks find no user, so any single
                    // reference keeps it.
                    if (!usedByVideo && !usedByClips && !usedByTrend)
                    {
                        ManagerSingleton<MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase>.get.RemoveTexture(MelroTia.GameManager.GameId, textureFolder, file);

                        // The budget is checked only after a removal, so a long run of kept files
                        // is processed within one frame without yielding.
                        if (Time.realtimeSinceStartup - time > MAX_TIME_LOADING)
                        {
                            yield return endFrame;
                            time = Time.realtimeSinceStartup;
                        }
                    }
                }
            }
        }
    }
}
