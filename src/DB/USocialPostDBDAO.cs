/*
 * The saved table of social app posts, keyed by id, with the rules that publish posts (selfies,
 * promotions, private messages, messages held until the next day), notify the phone and the HUD,
 * give the player's posts their likes, and drop old posts and their photos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelroTia;
using MelroTia.SavedataSystem.Internal;

namespace DB
{
    public class USocialPostDBDAO : DAOTable<USocialPostDB>
    {
        private DAO db;
        private Dictionary<int, USocialPostDB> data;

        public USocialPostDBDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, USocialPostDB>();
            dataList = null;
            Init();
        }

        protected override void Init()
        {
            tableName = "USocialPostDB";
            isReadOnly = false;
        }

        public override int FillTranslator(string campos, int[] translator) => new USocialPostDB().FillTranslator(campos, translator);

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            USocialPostDB o = new USocialPostDB();
            if (!o.ParseData(lineData, translator, numberOfFields)) return;
            data[o.id] = o;
            if (o.id > au) au = o.id;
        }

        public override List<USocialPostDB> GetListData() => data.Values.ToList();
        public override string GetColumnNamesFormat() => new USocialPostDB().GetColumnNames();

        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad() { }

        public virtual void Save(USocialPostDB o, bool autoinc = true)
        {
            if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc) au = o.AutoIncrement(au);
            data[o.id] = o;
            dataList = null;
        }

        public virtual bool Delete(USocialPostDB o)
        {
            if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (!data.Remove(o.id)) return false;
            dataList = null;
            return true;
        }

        public USocialPostDB GetByID(int _pk)
        {
            data.TryGetValue(_pk, out USocialPostDB o);
            return o;
        }

        public List<USocialPostDB> Fill()
        {
            if (dataList == null) dataList = data.Values.ToList();
            return dataList;
        }

        public USocialPostDB GetData(Predicate<USocialPostDB> pred, Comparison<USocialPostDB> comp = null, bool isShuffle = false)
        {
            List<USocialPostDB> l = FillData(pred, comp, 1, isShuffle);
            return l.Count > 0 ? l[0] : null;
        }

        public List<USocialPostDB> FillData(Predicate<USocialPostDB> pred, Comparison<USocialPostDB> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<USocialPostDB> ret = new List<USocialPostDB>();
            if (pred != null)
            {
                Fill();
                if (limit == 1 && !isShuffle && comp == null)
                {
                    USocialPostDB o = dataList.Find(pred);
                    if (o != null) ret.Add(o);
                }
                else ret.AddRange(dataList.FindAll(pred));
            }
            else ret.AddRange(Fill());
            if (isShuffle) ret.Shuffle();
            else if (comp != null) ret.Sort(comp);
            if (limit > 0 && limit < ret.Count) ret.RemoveRange(limit, ret.Count - limit);
            return ret;
        }

        static float Now => ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.Time.Value : 0f;

        static string Param(List<string> parameters, int index) => parameters != null && parameters.Count > index ? parameters[index] : null;

        // Saves a post with its trends (and the places those trends belong to), keeps the table
        // within its size and tells the phone, unless the post waits for a later day. Its likes are
        // estimated as USocialPost.Publish does: a share of the author's followers, or a few hundred.
        USocialPostDB Post(USocialContent type, string key, List<string> parameters, YoutuberID author, float publishDate, IEnumerable<TrendName> trends)
        {
            int likes = 0;
            if (author != YoutuberID.you)
            {
                Channel channel = db.Channel.GetByOwner(author);
                if (channel != null) likes = (int)UnityEngine.Random.Range(channel.followers * 0.2f, channel.followers * 0.8f);
                if (likes == 0) likes = UnityEngine.Random.Range(50, 500);
            }
            USocialPostDB post = new USocialPostDB
            {
                content_type = type, text = key, youtuber = author, publish_date = publishDate, likes = likes,
                param1 = Param(parameters, 0), param2 = Param(parameters, 1), param3 = Param(parameters, 2)
            };
            Save(post);
            List<TrendName> linked = new List<TrendName>();
            foreach (TrendName trend in trends ?? new TrendName[0])
            {
                TrendData trendData = db.TrendData.GetByTrend(trend);
                foreach (TrendName t in new[] { trend, trendData != null ? trendData.location_trend_1 : TrendName.None, trendData != null ? trendData.location_trend_2 : TrendName.None })
                    if (t != TrendName.None && !linked.Contains(t)) linked.Add(t);
            }
            foreach (TrendName t in linked) db.USocialTrend.Save(new USocialTrend { post = post.id, trend = t }, true);
            RemoveLeftOverPost();
            if (publishDate <= Now) NotifyPhone(post);
            return post;
        }

        public void PostSelfie(string key, List<string> parameters, YoutuberID author, List<TrendName> trends)
        {
            Post(USocialContent.Selfie, key, parameters, author, Now, trends);
        }

        // The brand's youtuber announces a calendar item, with the item's trends.
        public void PostPromotion(ItemData item, BrandID brand)
        {
            Youtuber author = db.Youtuber.GetByBrand(db.Brand.GetByID(brand));
            Post(USocialContent.Promotion, "_instalife_publication_promotion", new List<string> { LocaleManager.getLiteral(item.NameLocale) },
                author != null ? author.id : YoutuberID.Random, Now, new[] { item.trend_0, item.trend_1, item.trend_2 });
        }

        public void PostPrivateMessage(string key, List<string> parameters, YoutuberID sender)
        {
            Post(USocialContent.PrivateMessage, key, parameters, sender, Now, null);
        }

        // A date invitation: it arrives at the start of the next day and stays on top until the
        // youtuber's heart scene has been played.
        public void PostPrivateMessageEndDay(string key, List<string> parameters, YoutuberID sender, YoutuberID youtuber, SceneType dateScene)
        {
            List<string> withScene = new List<string> { Param(parameters, 0), Param(parameters, 1), Param(parameters, 2) ?? dateScene.ToString() };
            USocialPostDB post = Post(USocialContent.PrivateMessage, key, withScene, sender, Mathf.Floor(Now) + 1f, null);
            post.stay_on_top = true;
            post.stay_on_top_youtuber = youtuber;
        }

        public void ProcessDelayedPosts()
        {
            int today = (int)Now;
            foreach (USocialPostDB post in FillData(p => !p.viewed && (int)p.publish_date == today)) NotifyPhone(post);
        }

        public void DeletePosibleDelayedPostFromYoutuber(YoutuberID youtuber)
        {
            float now = Now;
            foreach (USocialPostDB post in FillData(p => p.stay_on_top_youtuber == youtuber && p.publish_date > now)) DeletePost(post);
        }

        void DeletePost(USocialPostDB post)
        {
            post.DeletePostImage();
            db.USocialTrend.DeleteData(t => t.post == post.id);
            Delete(post);
        }

        // Keeps the newest posts up to MaxPublishedPost; pinned posts always stay.
        public void RemoveLeftOverPost()
        {
            int max = db.GameBalance.MaxPublishedPost != null ? db.GameBalance.MaxPublishedPost.value : 0;
            if (max <= 0) return;
            List<USocialPostDB> posts = FillData(p => !p.stay_on_top, (a, b) => b.publish_date.CompareTo(a.publish_date));
            for (int i = max; i < posts.Count; i++) DeletePost(posts[i]);
        }

        public IEnumerator RemoveOldPosts(int day)
        {
            float time = Time.realtimeSinceStartup;
            foreach (USocialPostDB post in FillData(p => p.publish_date < day && !p.stay_on_top))
            {
                DeletePost(post);
                if (Time.realtimeSinceStartup - time > 1f / 23f)
                {
                    yield return new WaitForEndOfFrame();
                    time = Time.realtimeSinceStartup;
                }
            }
        }

        // Photos left on disk by deleted posts, unless a trend keeps one for its album.
        public IEnumerator RemoveObsoleteImages()
        {
            SaveGamedataManagerBase saves = SaveGamedataManagerBase.get;
            FileManagerBase files = FileManagerBase.get;
            if (saves == null || files == null) yield break;
            string folder = saves.GetDataFolder(GameManager.GameId) + USocialPostDB.TextureFolder;
            if (!files.ExistsFolder(folder)) yield break;
            float time = Time.realtimeSinceStartup;
            foreach (string path in files.GetFiles(folder, "*") ?? new string[0])
            {
                string file = System.IO.Path.GetFileNameWithoutExtension(path);
                if (!file.StartsWith("image_") || !int.TryParse(file.Substring(6), out int postId) || GetByID(postId) != null) continue;
                if (db.TrendVariation.IsImageBeingUsed(USocialPostDB.TextureFolder, file)) continue;
                saves.RemoveTexture(GameManager.GameId, USocialPostDB.TextureFolder, file);
                if (Time.realtimeSinceStartup - time > 1f / 23f)
                {
                    yield return new WaitForEndOfFrame();
                    time = Time.realtimeSinceStartup;
                }
            }
        }

        // Saves from before private messages had their own type kept them as untyped posts.
        public void MigrateInstalifePrivateMessages()
        {
            foreach (USocialPostDB post in FillData(p => p.content_type == USocialContent.None))
                post.content_type = string.IsNullOrEmpty(post.image_addressable_key) && post.youtuber != YoutuberID.you ? USocialContent.PrivateMessage : USocialContent.Selfie;
        }

        public static void NotifyPhone(USocialPostDB post)
        {
            NotificationManager notifications = ManagerSingleton<NotificationManager>.get;
            if (post == null || notifications == null || post.youtuber == YoutuberID.you) return;
            bool message = post.content_type == USocialContent.PrivateMessage; // the HUD shows a message's notice as the app does
            notifications.AddNotification(new Notification
            {
                id = message ? post.id : 0, text = post.text, param1 = message ? post.param1 : "GameStateUIUSocial", param2 = message ? post.param2 : null,
                extra_data = post.id.ToString(), owner = post.youtuber,
                notification_queue = message ? NotificationQueueType.USocialPrivateMessage : NotificationQueueType.NotificationApp,
                expiry_date = Now + 1f
            }, true);
        }

        public static void PublishNotificationHUD(string text, YoutuberID author)
        {
            NotificationManager notifications = ManagerSingleton<NotificationManager>.get;
            if (notifications == null) return;
            notifications.AddNotification(new Notification { text = text, owner = author, notification_queue = NotificationQueueType.NotificationHUD, expiry_date = Now + 1f, extra_data = string.Empty }, true);
        }

        static List<TrendData> PostTrends(USocialPostDB post)
        {
            DAO db = ManagerSingleton<DataManager>.get.db;
            return db.USocialTrend.FillByPost(post.id).ConvertAll(t => db.TrendData.GetByTrend(t.trend)).FindAll(t => t != null);
        }

        // A post whose trends are all out of fashion shows them grey.
        public static void EvaluatePostTrends(USocialPostDB post)
        {
            post.show_gray_trends = !PostTrends(post).Exists(t => t.GetPopularity() > 0);
        }

        // Likes of the player's post: a minimum, a share of the channel's followers and a bonus per
        // popular trend in the photo.
        public static void GeneratePostLikes(USocialPostDB post)
        {
            DataManager manager = ManagerSingleton<DataManager>.get;
            GameBalanceDAO balance = manager.db.GameBalance;
            int followers = manager.utubeChannel != null ? manager.utubeChannel.followers : 0;
            int popular = PostTrends(post).FindAll(t => t.GetPopularity() > 0).Count;
            post.likes = balance.MinLikesPerPhoto.value + followers * balance.LikesFactorPerFollowers.value / 100 + popular * balance.LikesBonusPerCharismaticObject.value;
        }

        public static void MarkUsedTrendToday(USocialPostDB post)
        {
            foreach (TrendData trend in PostTrends(post)) ManagerSingleton<DataManager>.get.trends.AddPhotoUsedTrendToday(trend.trend);
        }
    }
}
