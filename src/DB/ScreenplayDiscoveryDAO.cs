/*
 * Keeps the discovered-screenplay records in memory, keyed by id, and adds the game rules that
 * unlock screenplays, count their videos, raise their level and pick one to suggest. Records
 * arrive through AddParseData while a table loads, or through Save and Discover at run time, and
 * every lookup reads the same dictionary. Fill builds a cached list, dataList, only when it is
 * null; Save, Delete and Clean set it back to null so later predicate queries see the change.
 * Discover also loads the Screenplay asset with the same name to raise its events, and
 * IncrementNumVideos moves ulive screenplays up a level once their score is high enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DB {
  public class ScreenplayDiscoveryDAO : DAOTable<ScreenplayDiscovery> {
    private DAO db;
    /// <summary>
    /// Records keyed by id; a later record with the same id replaces the earlier one, both while
    /// loading and in Save.
    /// </summary>
    private Dictionary<string, ScreenplayDiscovery> data;

    public ScreenplayDiscoveryDAO(DAO _db) {
      db = _db;
      data = new Dictionary<string, ScreenplayDiscovery>();
      // Starts null so that the first Fill builds the list from the dictionary.
      this.dataList = null;
      Init();
    }

    protected override void Init() {
      this.tableName = "ScreenplayDiscovery";
      this.isReadOnly = false;
    }

    public override int FillTranslator(string campos, int[] translator) {
      return new ScreenplayDiscovery().FillTranslator(campos, translator);
    }

    public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
      ScreenplayDiscovery o = new ScreenplayDiscovery();
      // Rows for which ParseData returns false are dropped without any error.
      if (!o.ParseData(lineData, translator, numberOfFields)) return;
      // A duplicate id overwrites the earlier row, and dataList is not reset here.
      data[o.id] = o;
    }

    public override List<ScreenplayDiscovery> GetListData() {
      // Builds a new list on each call, unlike Fill, which hands back the shared cached list.
      return data.Values.ToList();
    }

    public override string GetColumnNamesFormat() {
      return new ScreenplayDiscovery().GetColumnNames();
    }

    public override void Clean() {
      data.Clear();
      this.dataList = null;
    }

    public override void FinishLoad() {
    }

    void AutoIncrement(ScreenplayDiscovery o) {
    }

    /// <summary>
    /// Throws ArgumentException on a read-only table; otherwise stores or replaces the record under
    /// its id.
    /// </summary>
    public virtual void Save(ScreenplayDiscovery o, bool autoinc = true) {
      if (this.isReadOnly)
        throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
      if (autoinc)
        AutoIncrement(o);
      data[o.id] = o;
      // Reset so that the next Fill picks up the new or replaced record.
      this.dataList = null;
    }

    public virtual bool Delete(ScreenplayDiscovery o) {
      if (this.isReadOnly)
        throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
      // Matching is by id only, so a different object with the same id still removes the stored
      // one; an absent id returns false and leaves the cache as it is.
      if (data.ContainsKey(o.id)) {
        data.Remove(o.id);
        this.dataList = null;
        return true;
      } else {
        return false;
      }
    }

    public ScreenplayDiscovery GetByID(string _pk) {
      ScreenplayDiscovery o = null;
      data.TryGetValue(_pk, out o);
      return o;
    }

    /// <summary>
    /// Returns the cached list itself, not a copy, so a caller that changes it changes what later
    /// queries see until the next write resets it. Its order follows dictionary enumeration.
    /// </summary>
    public List<ScreenplayDiscovery> Fill() {
      if (this.dataList == null)
        this.dataList = data.Values.ToList();
      return this.dataList;
    }

    /// <summary>
    /// A null predicate returns the ids of all records.
    /// </summary>
    public List<string> GetIdsList(Predicate<ScreenplayDiscovery> pred) {
      List<string> l = new List<string>();
      Fill();
      List<ScreenplayDiscovery> filtered = null;
      if (pred == null) {
        filtered = this.dataList;
      }
      else {
        filtered = this.dataList.FindAll(pred);
      }
      foreach (var o in filtered) {
        l.Add(o.id);
      }
      return l;
    }

    /// <summary>
    /// Returns the first record of FillData, or null when nothing matches; with no comparer and no
    /// shuffle, FillData takes its Find fast path.
    /// </summary>
    public ScreenplayDiscovery GetData(Predicate<ScreenplayDiscovery> pred, Comparison<ScreenplayDiscovery> comp = null, bool isShuffle = false) {
      List<ScreenplayDiscovery> l = FillData(pred, comp, 1, isShuffle);
      if (l.Count > 0) {
        return l[0];
      }
      else {
        return null;
      }
    }

    /// <summary>
    /// Filters, then either shuffles or sorts, then cuts to limit. When isShuffle is true, comp is
    /// ignored. A limit of zero or less means no limit. For example, with 10 matches and limit 3,
    /// RemoveRange(3, 7) keeps the first three.
    /// </summary>
    public List<ScreenplayDiscovery> FillData(Predicate<ScreenplayDiscovery> pred,
                                    Comparison<ScreenplayDiscovery> comp = null,
                                    int limit = -1, bool isShuffle = false) {
      List<ScreenplayDiscovery> l = new List<ScreenplayDiscovery>();
      if (pred != null) {
        Fill();
        // Find stops at the first match, so this avoids scanning the whole list when only one
        // unsorted result is wanted.
        if (limit == 1 && isShuffle == false && comp == null) {
          ScreenplayDiscovery o = this.dataList.Find(pred);
          if (o != null)
            l.Add(o);
        }
        else {
          l.AddRange(this.dataList.FindAll(pred));
        }

      }
      else {
        // Copied into the new list l, so the sort or shuffle below does not reorder the shared
        // cache.
        l.AddRange(Fill());
      }
      if (isShuffle) {
        l.Shuffle();
      }
      else if (comp != null) {
        l.Sort(comp);
      }
      if (limit > 0 && limit < l.Count) {
        l.RemoveRange(limit, (l.Count - limit));
      }
      return l;
    }

    public delegate void UpdateFunction(ScreenplayDiscovery obj);

    /// <summary>
    /// Calls the function on each matching record in place. Because these are the same objects held
    /// in the dictionary, no cache reset is needed. A null function does nothing.
    /// </summary>
    public void UpdateData(UpdateFunction _updateFunc, Predicate<ScreenplayDiscovery> pred) {
      Fill();
      List<ScreenplayDiscovery> filtered = null;
      if (pred == null) {
        filtered = this.dataList;
      }
      else {
        filtered = this.dataList.FindAll(pred);
      }
      if (_updateFunc != null) {
        foreach (ScreenplayDiscovery o in filtered) {
          _updateFunc(o);
        }
      }
    }

    public void DeleteData(Predicate<ScreenplayDiscovery> pred) {
      Fill();
      List<ScreenplayDiscovery> filtered = null;
      if (pred == null) {
        filtered = this.dataList;
      }
      else {
        filtered = this.dataList.FindAll(pred);
      }
      // Each Delete sets dataList to null, but filtered still refers to the list taken before the
      // loop, so the iteration continues. On a read-only table the first Delete throws.
      foreach (ScreenplayDiscovery o in filtered) {
        Delete(o);
      }
    }

    /// <summary>
    /// Linear scan that returns the first match in dictionary enumeration order, or null if none
    /// matches; the other GetBy methods below work the same way on their own fields.
    /// </summary>
    public ScreenplayDiscovery GetByLevel(int _level) {
      foreach (var o in data) {
        if (o.Value.level == _level) {
          return o.Value;
        }
      }
      return null;
    }

    public ScreenplayDiscovery GetByNum_Videos_Total(int _num_videos_total) {
      foreach (var o in data) {
        if (o.Value.num_videos_total == _num_videos_total) {
          return o.Value;
        }
      }
      return null;
    }

    public ScreenplayDiscovery GetByNum_Videos_Level(int _num_videos_level) {
      foreach (var o in data) {
        if (o.Value.num_videos_level == _num_videos_level) {
          return o.Value;
        }
      }
      return null;
    }

    public ScreenplayDiscovery GetByAccum_Score(int _accum_score) {
      foreach (var o in data) {
        if (o.Value.accum_score == _accum_score) {
          return o.Value;
        }
      }
      return null;
    }

    public ScreenplayDiscovery GetByTier(int _tier) {
      foreach (var o in data) {
        if (o.Value.tier == _tier) {
          return o.Value;
        }
      }
      return null;
    }

    /// <summary>
    /// Keeps overwriting ret, so it returns the last match in enumeration order, or null; the other
    /// GetLastBy methods follow the same pattern.
    /// </summary>
    public ScreenplayDiscovery GetLastByLevel(int _level) {
      ScreenplayDiscovery ret = null;
      foreach (var o in data) {
        if (o.Value.level == _level) {
          ret = o.Value;
        }
      }
      return ret;
    }

    public ScreenplayDiscovery GetLastByNum_Videos_Total(int _num_videos_total) {
      ScreenplayDiscovery ret = null;
      foreach (var o in data) {
        if (o.Value.num_videos_total == _num_videos_total) {
          ret = o.Value;
        }
      }
      return ret;
    }

    public ScreenplayDiscovery GetLastByNum_Videos_Level(int _num_videos_level) {
      ScreenplayDiscovery ret = null;
      foreach (var o in data) {
        if (o.Value.num_videos_level == _num_videos_level) {
          ret = o.Value;
        }
      }
      return ret;
    }

    public ScreenplayDiscovery GetLastByAccum_Score(int _accum_score) {
      ScreenplayDiscovery ret = null;
      foreach (var o in data) {
        if (o.Value.accum_score == _accum_score) {
          ret = o.Value;
        }
      }
      return ret;
    }

    public ScreenplayDiscovery GetLastByTier(int _tier) {
      ScreenplayDiscovery ret = null;
      foreach (var o in data) {
        if (o.Value.tier == _tier) {
          ret = o.Value;
        }
      }
      return ret;
    }

    /// <summary>
    /// Collects every match into a new list, which is empty when nothing matches; the FillBy
    /// methods below repeat this for the other fields.
    /// </summary>
    public List<ScreenplayDiscovery> FillByLevel(int _level) {
      List<ScreenplayDiscovery> ret = new List<ScreenplayDiscovery>();
      foreach (var o in data) {
        if (o.Value.level == _level) {
          ret.Add(o.Value);
        }
      }
      return ret;
    }

    public List<ScreenplayDiscovery> FillByNum_Videos_Total(int _num_videos_total) {
      List<ScreenplayDiscovery> ret = new List<ScreenplayDiscovery>();
      foreach (var o in data) {
        if (o.Value.num_videos_total == _num_videos_total) {
          ret.Add(o.Value);
        }
      }
      return ret;
    }

    public List<ScreenplayDiscovery> FillByNum_Videos_Level(int _num_videos_level) {
      List<ScreenplayDiscovery> ret = new List<ScreenplayDiscovery>();
      foreach (var o in data) {
        if (o.Value.num_videos_level == _num_videos_level) {
          ret.Add(o.Value);
        }
      }
      return ret;
    }

    public List<ScreenplayDiscovery> FillByAccum_Score(int _accum_score) {
      List<ScreenplayDiscovery> ret = new List<ScreenplayDiscovery>();
      foreach (var o in data) {
        if (o.Value.accum_score == _accum_score) {
          ret.Add(o.Value);
        }
      }
      return ret;
    }

    public List<ScreenplayDiscovery> FillByTier(int _tier) {
      List<ScreenplayDiscovery> ret = new List<ScreenplayDiscovery>();
      foreach (var o in data) {
        if (o.Value.tier == _tier) {
          ret.Add(o.Value);
        }
      }
      return ret;
    }

    /// <summary>
    /// True exactly when a record with this id exists.
    /// </summary>
    public bool IsDiscovered(string screenplay) {
      var discovery = GetByID(screenplay);

      if (discovery == null) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Does nothing for an id that is already discovered. A new record starts at level 1 and tier 1
    /// with zero video counts, and accum_score keeps its default.
    /// </summary>
    public void Discover(string screenplay) {
      if (!IsDiscovered(screenplay)) {
        var discovery = new ScreenplayDiscovery {
            id = screenplay,
            level = 1,
            tier = 1,
            num_videos_level = 0,
            num_videos_total = 0
        };

        // Saved before the asset is loaded, so when the asset is missing the record still stays
        // and only an error is logged.
        Save(discovery);

        // The asset is looked up under Screenplays by the same string used as the record id.
        var loaded_screenplay = Resources.Load<Screenplay>("Screenplays/" + screenplay);

        if (loaded_screenplay != null) {
          loaded_screenplay.Discover(); // Para que genere los eventos de descubrirlo

          // The event data is set before Broadcast so that listeners can read which screenplay was
          // discovered; with no event object, nothing is broadcast.
          if (ManagerSingleton<DataManager>.get.videosQueue.screenplayDiscoveredEvent != null) {
            ManagerSingleton<DataManager>.get.videosQueue.screenplayDiscoveredEvent.data = new ScreenplayEventData {
              screenplay = loaded_screenplay
            };

            ManagerSingleton<DataManager>.get.videosQueue.screenplayDiscoveredEvent.Broadcast();
          }

          // Only NeedsLearning screenplays raise a notification, and only when a
          // NotificationManager exists.
          if (loaded_screenplay.discoveryType == ScreenplayDiscoveryType.NeedsLearning &&
              ManagerSingleton<NotificationManager>.get != null) {

            var notification = new Notification {
                expiry_date = 0,
                extra_data = loaded_screenplay.name,
                notification_queue = NotificationQueueType.ScreenplayObtained,
                text = ""
            };

            ManagerSingleton<NotificationManager>.get.AddNotification(notification, true);
          }
        } else {
          Debug.LogError("No found " + (screenplay ?? "NULL"));
        }
      }
    }

    /// <summary>
    /// Screenplays without a record are ignored. Score and both video counts grow on every call.
    /// For ulive screenplays, reaching the next level's numRequiredScore spends that amount and
    /// raises the level by one. Example: level 2, accum 40, score 30 gives 70; if level 3 needs 50,
    /// the result is level 3 with accum 20 and num_videos_level 0.
    /// </summary>
    public void IncrementNumVideos(Screenplay screenplay, int score) {
      var discovery = GetByID(screenplay.name);

      if (discovery == null) {
        return;
      }

      discovery.accum_score += score;

      Debug.Log("Screenplay = " + screenplay.name + " accum score = " + discovery.accum_score);

      discovery.num_videos_level++;
      discovery.num_videos_total++;

      if (screenplay.channelType == ChannelType.ulive) {
        var nextLevelNum = discovery.level + 1;

        var nextLevel = screenplay.levels.Find(sl => sl.level == nextLevelNum);

        // With no entry for the next level, the score just keeps growing. At most one level is
        // gained per call, even when the remainder would cover further levels.
        if (nextLevel != null) {
          if (discovery.accum_score >= nextLevel.numRequiredScore) {
            //If the next level is reached, then make the score work in regards
            //of it
            discovery.accum_score = discovery.accum_score - nextLevel.numRequiredScore;

            discovery.num_videos_level = 0;
            discovery.level = nextLevelNum;
          }
        }
      }
    }

    /// <summary>
    /// Sorts eligible screenplays into two lists, noticias_priority and media_priority, according
    /// to the active trends, items, drone features and save data. It returns a random entry from
    /// the first list when that list is not empty, otherwise from the second, otherwise null.
    /// Screenplays not named in the chain below are never picked.
    /// </summary>
    public Screenplay GetNotSoRandomDiscoveredScreenplay(List<TrendData> actives) {
      var screenplays = Resources.LoadAll<Screenplay>("Screenplays");

      var media_priority = new List<Screenplay>();
      var noticias_priority = new List<Screenplay>();

      //Initialize and fill active items
      var active_items = new List<ItemData>();

      // Maps each active trend to its ItemData; trends with no item are skipped. released_console
      // below is true when some Console item has the same whole-number release date as the current
      // time.
      foreach (var td in actives) {
        var id_data = ManagerSingleton<DataManager>.get.db.ItemData.GetByTrend(td.trend);
        if (id_data != null) {
          active_items.Add(id_data);
        }
      }
      //Finish filling active items

      var released_console = ManagerSingleton<DataManager>.get.db.ItemData.GetData((id) => id.type == InventoryItemType.Console && (int)id.ReleaseDate.Value == (int)ManagerSingleton<TimeManager>.get.Time.Value, null) != null;

      // A screenplay is eligible when the time value is at least 6, or it is AlwaysAvailable, or
      // it is already discovered.
      foreach (var scp in screenplays) {

        //If the game is still in the first week, don't allow the screenplays that need learning
        if (ManagerSingleton<TimeManager>.get.Time.Value >= 6 ||
            scp.discoveryType == ScreenplayDiscoveryType.AlwaysAvailable ||
            IsDiscovered(scp.name)) {

          // ulive screenplays always pass; others need the IA drone feature, and Vod_Screenplay_19
          // also needs Streaming.
          var ok_discovery_drone_restriction = false;

          if (scp.channelType == ChannelType.ulive) {
            ok_discovery_drone_restriction = true;
          }
          else {
            if (ManagerSingleton<DataManager>.get.db.DroneFeatureUnlocked.GetByValue(DroneFeature.IA) != null) {
              if (scp.name == "Vod_Screenplay_19") {
                if (ManagerSingleton<DataManager>.get.db.DroneFeatureUnlocked.GetByValue(DroneFeature.Streaming) != null) {
                  ok_discovery_drone_restriction = true;
                }
              }
              else {
                ok_discovery_drone_restriction = true;
              }
            }
          }

          if (ok_discovery_drone_restriction) {

            // Each named screenplay has its own trigger. For several of them, a streaming_request
            // above 60 sends the screenplay to noticias_priority instead of media_priority.
            if (scp.name == "Vod_Screenplay_01") {

              if (actives.Exists(td => td.sub_type == TrendSubType.VideoGame || td.sub_type == TrendSubType.RetroVideoGame)) {
                media_priority.Add(scp);
              }

            }
            else if (scp.name == "Vod_Screenplay_02") {

              // Release date more than 10 ahead of the current time: release 25 at time 12 gives
              // 13, which qualifies.
              if (active_items.Exists(ti => ti.type == InventoryItemType.VideoGame && (ti.ReleaseDate.Value - ManagerSingleton<TimeManager>.get.Time.Value) > 10)) {
                media_priority.Add(scp);
              }
            }
            else if (scp.name == "Vod_Screenplay_03")
            {

              // Whole-number release date equal to the current whole-number time, so an item
              // released today qualifies.
              if (active_items.Exists(ti => ti.type == InventoryItemType.VideoGame && (int)ti.ReleaseDate.Value == (int)ManagerSingleton<TimeManager>.get.Time.Value)) {
                noticias_priority.Add(scp);
              }
            }
            else if (scp.name == "Vod_Screenplay_04")
            {

              if (actives.Exists(td => td.sub_type == TrendSubType.RetroVideoGame)) {
                media_priority.Add(scp);
              }
            }
            else if (scp.name == "Vod_Screenplay_05")
            {

              // Difference from 3 up to, but not including, 5: at time 12, a release of 16
              // qualifies and a release of 17 does not.
              if (active_items.Exists(ti => ti.type == InventoryItemType.VideoGame && (ti.ReleaseDate.Value - ManagerSingleton<TimeManager>.get.Time.Value) is >= 3 and < 5)) {
                noticias_priority.Add(scp);
              }

            }else if (scp.name == "Vod_Screenplay_16") {

              if (released_console && ManagerSingleton<DataManager>.get.saveGame.streaming_request > 60)
              {
                noticias_priority.Add(scp);
              }

            }else if (scp.name == "Vod_Screenplay_17")
            {

              if (released_console) {
                noticias_priority.Add(scp);
              }

            }else if (scp.name == "Vod_Screenplay_18")
            {

              if (actives.Exists(td => td.capturable || td.sub_type == TrendSubType.USB))
              {
                if (ManagerSingleton<DataManager>.get.saveGame.streaming_request > 60)
                {
                  noticias_priority.Add(scp);
                }
                else
                {
                  media_priority.Add(scp);
                }
              }

            }else if (scp.name == "Vod_Screenplay_19")
            {

              if (actives.Exists(td => td.type == TrendType.Location))
              {
                if (ManagerSingleton<DataManager>.get.saveGame.streaming_request > 60)
                {
                  noticias_priority.Add(scp);
                }
                else
                {
                  media_priority.Add(scp);
                }
              }

            }else if (scp.name == "Vod_Screenplay_20")
            {

              if (actives.Exists(td => td.sub_type == TrendSubType.StreetVlog))
              {
                media_priority.Add(scp);
              }

            }else if (scp.name == "Vod_Screenplay_21")
            {

              if (actives.Exists(td => td.sub_type == TrendSubType.StreetInterview))
              {
                media_priority.Add(scp);
              }

            }else if (scp.name == "Vod_Screenplay_23")
            {

              if (actives.Exists(td => td.sub_type is TrendSubType.VideoGame or TrendSubType.RetroVideoGame))
              {
                if (ManagerSingleton<DataManager>.get.saveGame.streaming_request > 60)
                {
                  noticias_priority.Add(scp);
                }
                else
                {
                  media_priority.Add(scp);
                }
              }

            }else if (scp.name == "Vod_Screenplay_24")
            {

              if (actives.Exists(td => td.capturable || td.sub_type == TrendSubType.USB))
              {
                media_priority.Add(scp);
              }

            }else if (scp.name == "Vod_Screenplay_25")
            {

              if (actives.Exists(td => td.sub_type == TrendSubType.StreetInterview))
              {
                if (ManagerSingleton<DataManager>.get.saveGame.streaming_request > 60) {

                  noticias_priority.Add(scp);
                }
                else {

                  media_priority.Add(scp);
                }
              }

            }else if (scp.name == "Vod_Screenplay_26")
            {

              if (actives.Exists(td => td.sub_type == TrendSubType.Hardware || td.sub_type == TrendSubType.GraphicCard))
              {
                noticias_priority.Add(scp);
              }

            }
          }
        }
      }

      // noticias_priority always wins over media_priority. The integer Random.Range excludes its
      // upper bound, so every index from 0 to Count - 1 can be picked.
      if (noticias_priority.Count > 0) {
        return noticias_priority[Random.Range(0, noticias_priority.Count)];
      }

      if (media_priority.Count > 0) {
        return media_priority[Random.Range(0, media_priority.Count)];
      }

      return null;
    }

    /// <summary>
    /// For each screenplay asset that has a record, sets tier at random from the clamped level.
    /// Level 1 gives tier 1; level 2 gives 1 or 2; level 4, or any level above it because of the
    /// clamp, gives 3 or 4, since Random.Range(3, 5) excludes 5.
    /// </summary>
    public void MigrateScreenplayLevelToTier() {
      var screenplays = Resources.LoadAll<Screenplay>("Screenplays");
      foreach (var scp in screenplays) {
        var discovery = GetByID(scp.name);
        if (discovery != null) {
          var level_clamped = Mathf.Clamp(discovery.level, 1, 4);
          var tier_clamped = Mathf.Clamp(level_clamped - 1, 1, 4);
          discovery.tier = Random.Range(tier_clamped, level_clamped+1);
        }
      }
    }
  }
}
