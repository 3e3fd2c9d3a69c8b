/*
 * Stores the state of one video being made and the effect settings attached to videos and clips.
 * Effects are kept in two matched forms: bit flags in a record's effect field, and a JSON list of
 * VideoEffectData, made with Unity's JsonUtility, in its effect_data string. Each
 * VideoEffectUtility add or remove updates the flag, parses effect_data into a new collection,
 * edits it and writes the JSON back. VideoCreationData is a ScriptableObject used in order:
 * StartVideo creates the Video and its clip list, CaptureClip appends clips, and Save writes the
 * video, clips, trends and items to the database and clears the trend and item selections.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;


#region Structures
[System.Serializable]
public class VideoEffectData
{
    public VideoEffect Effect;

    public bool IsActive;

    public int DataInt;
    public string DataStr;

    /// <summary>
    /// The default instance is inactive with no effect; each typed constructor below sets IsActive
    /// to true.
    /// </summary>
    public VideoEffectData()
    {
        Effect = VideoEffect.None;
        IsActive = false;
        DataInt = 0;
        DataStr = null;
    }

    public VideoEffectData( VideoEffect effect, int data )
        : this()
    {
        Effect = effect;
        IsActive = true;
        DataInt = data;
    }
    public VideoEffectData( VideoEffect effect, string data )
        : this()
    {
        Effect = effect;
        IsActive = true;
        DataStr = data;
    }
    public VideoEffectData( VideoEffect effect, int dataInt, string dataStr )
        : this()
    {
        Effect = effect;
        IsActive = true;
        DataInt = dataInt;
        DataStr = dataStr;
    }

    public VideoEffectData( string data )
        : this()
    {
        Deserialize( data );
    }

    /// <summary>
    /// Only Effect and DataInt are reset before parsing. For a blank string, IsActive and DataStr
    /// keep whatever they held. A malformed string goes straight to JsonUtility.FromJson, so any
    /// exception it throws reaches the caller.
    /// </summary>
    public void Deserialize( string data )
    {
        Effect = VideoEffect.None;
        DataInt = 0;

        if( string.IsNullOrEmpty( data ) == false && string.IsNullOrWhiteSpace( data ) == false )
        {
            VideoEffectData info = JsonUtility.FromJson<VideoEffectData>( data );

            if( info != null )
            {
                Effect = info.Effect;
                IsActive = info.IsActive;
                DataInt = info.DataInt;
                DataStr = info.DataStr;
            }
        }
    }

    /// <summary>
    /// JsonUtility writes the public fields, with the enum stored as its integer value.
    /// </summary>
    public string Serialize()
    {
        return JsonUtility.ToJson( this );
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Returning the JSON lets callers store an instance directly as a string.
    /// </summary>
    public override string ToString()
    {
        return Serialize();
    }
}

#region Collections
[System.Serializable]
public class VideoEffectDataCollection
{
    [SerializeField]
    public List<VideoEffectData> Effects;


    public VideoEffectDataCollection()
    {
        Effects = new List<VideoEffectData>();
    }

    /// <summary>
    /// Null entries are skipped, and the rest are added as the same instances, not copies.
    /// </summary>
    public VideoEffectDataCollection( IEnumerable<VideoEffectData> collection )
        : this()
    {
        if( collection != null )
        {
            var enumerator = collection.GetEnumerator();

            while( enumerator.MoveNext() )
            {
                VideoEffectData data = enumerator.Current;
                
                if( data != null )
                {
                    Effects.Add( data );
                }
            }
        }
    }

    public VideoEffectDataCollection( string data )
        : this()
    {
         Deserialize( data );
    }

    /// <summary>
    /// Clears first, so parsing replaces the current entries. Null, whitespace and the literal "{}"
    /// all leave the list empty.
    /// </summary>
    public void Deserialize( string data )
    {
        Effects.Clear();

        if( 
            string.IsNullOrEmpty( data ) == false && 
            string.IsNullOrWhiteSpace( data ) == false &&
            data.CompareTo("{}") != 0
           )
        {
            VideoEffectDataCollection collection = JsonUtility.FromJson<VideoEffectDataCollection>( data );
            
            foreach( VideoEffectData effect in collection.Effects )
            {
                Effects.Add( effect );
            }
        }
    }

    public string Serialize()
    {
        return JsonUtility.ToJson( this );
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return Serialize();
    }

    /// <summary>
    /// Keeps at most one entry per effect. If one already exists it is only re-activated and the
    /// new data is ignored. For example, adding (effect, 5) over an existing (effect, 3) leaves
    /// DataInt at 3.
    /// </summary>
    public void AddEffect( VideoEffect effect, int data )
    {
        if( Effects.Exists( x => x.Effect == effect ) )
        {
            var index = Effects.FindIndex( x => x.Effect == effect );
            
            Effects[index].IsActive = true;

            return;
        }
        
        Effects.Add( new VideoEffectData( effect, data ) );
    }

    public void AddEffect( VideoEffect effect, string data )
    {
        if( Effects.Exists( x => x.Effect == effect) )
        {
            var index = Effects.FindIndex( x => x.Effect == effect);

            Effects[index].IsActive = true;

            return;
        }

        Effects.Add( new VideoEffectData( effect, data ) );
    }

    public void AddEffect( VideoEffect effect, int dataInt, string dataStr )
    {
        if( Effects.Exists( x => x.Effect == effect ) )
        {
            var index = Effects.FindIndex( x => x.Effect == effect );
            
            Effects[index].IsActive = true;
            
            return;
        }
        
        Effects.Add( new VideoEffectData( effect, dataInt, dataStr ) );
    }

    /// <summary>
    /// Only the first matching entry is removed. Setting IsActive first also affects any other
    /// holder of that same instance.
    /// </summary>
    public void RemoveEffect( VideoEffect effect )
    {
        if( Effects.Exists( x => x.Effect == effect ) )
        {
            var index = Effects.FindIndex( x => x.Effect == effect );

            Effects[index].IsActive = false;
            Effects.RemoveAt( index );
        }
    }

    /// <summary>
    /// Returns the first entry for the effect, or null when there is none.
    /// </summary>
    public VideoEffectData GetEffectData( VideoEffect effect )
    {
        if( Effects.Exists( x => x.Effect == effect ) )
        {
            return Effects.Find( x => x.Effect == effect );
        }

        return null;
    }
    
}

public static class VideoEffectUtility
{
    /// <summary>
    /// A missing balance row is logged and gives a cost of 0 instead of throwing.
    /// </summary>
    public static int GetEffectCost( VideoEffect effect )
    {
        var data = DataManager.get.db.VideoEffectBalance.GetByEffect( effect );

        if( data == null )
        {
            Debug.LogError( new System.NullReferenceException( "GetEffectCost( effect:" + effect.ToString() + " ) in DB" ) );
            return 0;
        }

        return data.render_cost;
    }

    /// <summary>
    /// An effect with purchase_cost 0 is always available. A paid one needs a saved
    /// VideoEffectPurchase row. A missing balance row is logged and counts as unavailable.
    /// </summary>
    public static bool IsEffectAvailable( VideoEffect effect )
    {
        var balance = DataManager.get.db.VideoEffectBalance.GetByEffect( effect );

        if( balance == null )
        {
            Debug.LogError( new System.NullReferenceException( "GetEffectCost( effect:" + effect.ToString() + " ) in DB" ) );
            return false;
        }

        if( balance.purchase_cost == 0 )
        {
            return true;
        }
        else
        {
            VideoEffectPurchase purchase = DataManager.get.db.VideoEffectPurchase.GetByEffect( effect );

            if( purchase != null )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Saves a purchase row only if none exists, so repeated calls store one row. No money is
    /// changed here.
    /// </summary>
    public static void PurchaseEffect( VideoEffect effect )
    {
        VideoEffectPurchase purchase = DataManager.get.db.VideoEffectPurchase.GetByEffect( effect );

        if( purchase == null )
        {
            purchase = new VideoEffectPurchase();

            purchase.id = 0;
            purchase.effect = effect;
    
            DataManager.get.db.VideoEffectPurchase.Save( purchase, true );
        }

    }

    /// <summary>
    /// The badge discount is a fraction taken off the cost, and the int cast truncates. For
    /// example, cost 99 with discount 0.5 gives 99 × 0.5 = 49.5, which becomes 49.
    /// </summary>
    public static int GetEffectPurchaseCost( VideoEffect effect )
    {
        var data = DataManager.get.db.VideoEffectBalance.GetByEffect( effect );

        if( data == null )
        {
            Debug.LogError( new System.NullReferenceException( "GetEffectCost( effect:" + effect.ToString() + " ) in DB" ) );
            return 0;
        }

        float discount = DataManager.get.db.Badges.GetBadgeDiscount( BadgeType.Editor );

        return (int)(data.purchase_cost * (1 - discount));
    }

    public static bool HasEffect( DB.Video video, VideoEffect effect )
    {
        return ( video != null ) ? HasEffect( video.effect, effect ) : false;
    }

    public static bool HasEffect( DB.VideoClip clip, VideoEffect effect ) 
    {        
        return ( clip != null ) ? HasEffect( clip.effect, effect ) : false;
    }
    
    /// <summary>
    /// True if the two flag sets share any bit, so a combined effect argument matches when any one
    /// of its flags is present.
    /// </summary>
    public static bool HasEffect( VideoEffect target, VideoEffect effect ) 
    {        
        return ( target & effect ) != VideoEffect.None;
    }

    public static bool HasAnyEffect( DB.VideoClip clip )
    {
        return clip != null && clip.effect != VideoEffect.None;
    }

    /// <summary>
    /// The flag is set first, then effect_data is parsed, updated and serialized back. An empty
    /// effect_data starts an empty collection. An effect already in the list keeps its old data and
    /// is only re-activated.
    /// </summary>
    public static void AddEffect( DB.Video video, VideoEffect effect, int data )
    {
        AddVideoEffect( video, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( video.effect_data );

        collection.AddEffect( effect, data );

        video.effect_data = collection.ToString();
    }

    public static void AddEffect( DB.VideoClip clip, VideoEffect effect, int data )
    {
        AddVideoEffect( clip, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( clip.effect_data );

        collection.AddEffect( effect, data );

        clip.effect_data = collection.ToString();
    }

    public static void AddEffect( DB.Video video, VideoEffect effect, string data )
    {
        AddVideoEffect( video, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( video.effect_data );

        collection.AddEffect( effect, data );

        video.effect_data = collection.ToString();
    }

    public static void AddEffect( DB.VideoClip clip, VideoEffect effect, string data )
    {
        AddVideoEffect( clip, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( clip.effect_data );

        collection.AddEffect( effect, data );

        clip.effect_data = collection.ToString();
    }

    public static void AddEffect( DB.Video video, VideoEffect effect, int dataInt, string dataStr )
    {
        AddVideoEffect( video, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( video.effect_data );

        collection.AddEffect( effect, dataInt, dataStr );

        video.effect_data = collection.ToString();
    }

    public static void AddEffect( DB.VideoClip clip, VideoEffect effect, int dataInt, string dataStr )
    {
        AddVideoEffect( clip, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( clip.effect_data );

        collection.AddEffect( effect, dataInt, dataStr );

        clip.effect_data = collection.ToString();
    }

    /// <summary>
    /// Clears the flag and drops the effect's JSON entry, keeping the two forms in step.
    /// </summary>
    public static void RemoveEffect( DB.VideoClip clip, VideoEffect effect )
    {
        RemoveVideoEffect( clip, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( clip.effect_data );

        collection.RemoveEffect( effect );
        
        clip.effect_data = collection.ToString();
    }

    public static void RemoveEffect( DB.Video video, VideoEffect effect )
    {
        RemoveVideoEffect( video, effect );

        VideoEffectDataCollection collection = new VideoEffectDataCollection( video.effect_data );

        collection.RemoveEffect( effect );
        
        video.effect_data = collection.ToString();
    }

    /// <summary>
    /// Each call parses effect_data again, so the returned object is a separate copy. Changes to it
    /// are not stored unless written back through effect_data.
    /// </summary>
    public static VideoEffectData GetEffectData( DB.VideoClip clip, VideoEffect effect )
    {
        VideoEffectDataCollection collection = new VideoEffectDataCollection( clip.effect_data );

        return collection.GetEffectData( effect );
    }

    public static VideoEffectData GetEffectData( DB.Video video, VideoEffect effect )
    {
        VideoEffectDataCollection collection = new VideoEffectDataCollection( video.effect_data );

        return collection.GetEffectData( effect );
    }

    private static void AddVideoEffect( DB.Video video, VideoEffect effect )
    {
        if( video != null )
        {
            video.effect = AddVideoEffect( video.effect, effect );
        }
    }

    private static void AddVideoEffect( DB.VideoClip clip, VideoEffect effect )
    {
        if( clip != null )
        {
            clip.effect = AddVideoEffect( clip.effect, effect );
        }
    }

    /// <summary>
    /// Bitwise OR adds the flags without touching others; adding a flag already set changes
    /// nothing.
    /// </summary>
    private static VideoEffect AddVideoEffect( VideoEffect target, VideoEffect effect )
    {
        return target | effect;
    }

    private static void RemoveVideoEffect( DB.Video video, VideoEffect effect )
    {
        if( video != null )
        {
            video.effect = RemoveVideoEffect( video.effect, effect );
        }
    }

    private static void RemoveVideoEffect( DB.VideoClip clip, VideoEffect effect )
    {
        if( clip != null )
        {
            clip.effect = RemoveVideoEffect( clip.effect, effect );
        }
    }

    /// <summary>
    /// AND with the complement clears only the given bits; clearing bits that are not set leaves
    /// target unchanged.
    /// </summary>
    private static VideoEffect RemoveVideoEffect( VideoEffect target, VideoEffect effect )
    {
        return target & ~effect;
    }
}
#endregion Collections

#endregion Structures


[CreateAssetMenu(menuName = "VOD/Video Creation Data")]
public class VideoCreationData : ScriptableObject
{
    [SerializeField]
    public UIInventorySelectionData selectionData;

    /// <summary>
    /// Fields marked NonSerialized are runtime state that Unity does not save in the asset. clips
    /// and the pose fields are serialized.
    /// </summary>
    [System.NonSerialized, HideInInspector]
    public List<Screenplay> screenplays;
    [System.NonSerialized, HideInInspector]
    public List<DB.Inventory> selectedItems = new List<DB.Inventory>();
    [System.NonSerialized, HideInInspector]
    public List<TrendName> trends = new List<TrendName>();
    [System.NonSerialized, HideInInspector]
    public bool ignoreScreenplayRequeriments = false;
    [System.NonSerialized, HideInInspector]
    public Screenplay screenplaySelected;
    [System.NonSerialized, HideInInspector]
    public ScreenplayLevel screenplaySelectedLevel;
    [System.NonSerialized, HideInInspector]
    public int currentDiscoveryValue = 0;
    [System.NonSerialized, HideInInspector]
    public CapturePhaseMode capturePhase;
    [System.NonSerialized, HideInInspector]
    public Video video;
    [HideInInspector]
    public List<VideoClip> clips;

    /// <summary>
    /// forcedTrends is held apart from trends until ApplyForcedTrends merges it in.
    /// </summary>
    [System.NonSerialized, HideInInspector]
    private List<TrendName> forcedTrends = new List<TrendName>();

    [System.NonSerialized, HideInInspector]
    public float score_moods;
    [System.NonSerialized, HideInInspector]
    public float score_rarity;
    [System.NonSerialized, HideInInspector]
    public float score_timing;
    [System.NonSerialized, HideInInspector]
    public bool ignoreDroneFeatures = false;
    [HideInInspector]
    public AnimationDefinition poseStreaming;
    [HideInInspector]
    public AnimationDefinition poseExhausted;
    [HideInInspector]
    public AnimationDefinition poseHappy;
    [HideInInspector]
    public AnimationDefinition poseAngry;

    public AnimationDefinition pPosePlaying;
    public AnimationDefinition pPoseGreatScore;
    public AnimationDefinition pPoseGoodScore;
    public AnimationDefinition pPoseBadScore;

    public AnimationDefinition pPostPlayerStartTarget;
    public AnimationDefinition pPoseByeExhaust;
    public AnimationDefinition pPoseExtra1;
    public AnimationDefinition pPoseExtra2;
    public AnimationDefinition pPoseExtra3;

    public AnimationDefinition pPoseTargetIdle;
    public AnimationDefinition pPoseTargetThink;
    public AnimationDefinition pPoseTargetBye;
    public AnimationDefinition pPoseTargetByeExhaust;
    public AnimationDefinition pPoseTargetByeBad;
    public AnimationDefinition pPoseTargetExtra1;
    public AnimationDefinition pPoseTargetExtra2;
    public AnimationDefinition pPoseTargetExtra3;

    public GameStateBase entryGameState;
    public EmojiScoreState[] EScoreStates { get; set; }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<TrendName> ForcedTrends => forcedTrends;

    /// <summary>
    /// Unity calls OnEnable when the asset is loaded or enabled, so the selection state starts
    /// clean each time.
    /// </summary>
    private void OnEnable()
    {
        Reset();
    }

    /// <summary>
    /// Saves one VideoItem per selected item, using its first required item as requirement_id, or
    /// an empty string with a logged error when it has none. It reads video.id, and Save calls it
    /// only after DataManager.get.db.Video.Save has run on that video.
    /// </summary>
    private void generateVideoItem()
    {
        if (selectedItems == null)
            return;
        foreach (DB.Inventory invItem in selectedItems) {
            string requeriment = string.Empty;
            ItemRequeriments itemRequiriments = invItem.item.Requeriments;
            if (itemRequiriments == null || itemRequiriments.requiredItems == null || itemRequiriments.requiredItems.Count <= 0) {
                Debug.LogError("No requirements found for Item \"" + invItem.item.name + "\"");
            } else {
                requeriment = itemRequiriments.requiredItems[0].ToString();
            }
            var videoItem = new VideoItem() { id_video = video.id, id_item = invItem.item.id.ToString(), requirement_id = requeriment };
            DataManager.get.db.VideoItem.Save(videoItem, true);
        }
    }

    /// <summary>
    /// Clears the trends, screenplay choice, selected items, capture phase and entry state. video,
    /// clips, forcedTrends and the scores are left as they are.
    /// </summary>
    public void Reset()
    {
        trends.Clear();
        screenplays = null;
        screenplaySelected = null;
        selectedItems.Clear();
        capturePhase = CapturePhaseMode.Preparing;
        entryGameState = null;
    }

    /// <summary>
    /// Creates a new Video with zeroed scores and stats in the Creating state, stamped with the
    /// current game time. Replacing clips drops any clips captured earlier. The placeholder title
    /// is replaced in Save.
    /// </summary>
    public void StartVideo()
    {
        video = new Video();

        video.id = 0;
        video.id_channel = DataManager.get.utubeChannel.id;
        video.title = "new video";

        video.score = 0;
        video.score_recording = 0;
        video.score_editor = 0;
        video.score_trending = 0;

        video.create_time = TimeManager.get.Time.Value;

        video.start_edit_time = 0f;
        video.end_edit_time = 0f;

        video.endvideo_time = 0f;
        video.publish_time = 0f;
        video.lastupdate_time = 0f;

        video.state = VideoPublishState.Creating;

        video.followers = 0;
        video.views = 0;
        video.money = 0f;
        video.num_clips = 0;
        video.curve = 0;

        video.screenplay = "";
        video.record_difficulty = RecordDifficulty.Normal;

        video.pupularity_points = 0;

        video.is_new = true;

        clips = new List<VideoClip>();
    }

    public void CheckCombos()
    {
        // Each trend is checked against the full original list, not against trends while RemoveAll
        // is shrinking it. A trend with no TrendData row is kept.
        List<TrendName> trendsSnapshot = new List<TrendName>(trends);
        trends.RemoveAll(trend => 
        {
            TrendData trendData = DataManager.get.db.TrendData.GetByTrend(trend);
            return trendData != null && !trendData.ChecksCombo(trendsSnapshot);
        });
    }
    
    public void AddTrends( List<TrendName> trends )
    {
        if( trends != null )
        {
            foreach( TrendName trend in trends )
            {
                AddTrend(trend);
            }
        }
    }

    /// <summary>
    /// Ignores None and trends already in the list, so trends holds no duplicates.
    /// </summary>
    public void AddTrend( TrendName trend )
    {
        if (trend != TrendName.None && trends.Contains( trend) == false) 
        {
            trends.Add( trend );
        }
    }

    /// <summary>
    /// A null list leaves the current forced trends in place. Otherwise the contents are copied, so
    /// later changes to the argument have no effect.
    /// </summary>
    public void ForceTrends( List<TrendName> trends )
    {
        if( trends != null )
        {
            forcedTrends.Clear();

            foreach( TrendName trend in trends )
            {
                forcedTrends.Add( trend );
            }
        }
    }

    /// <summary>
    /// Forced trends pass the same None and duplicate checks through AddTrend and are then cleared,
    /// so each set applies only once.
    /// </summary>
    public void ApplyForcedTrends()
    {
        if (forcedTrends.Count > 0) {
            AddTrends(forcedTrends);
            forcedTrends.Clear();
        }
    }
    
    public VideoClip CaptureClip( int score, ReactionEventFlag eventFlag, int pins, TrendName trendName, bool isEnter = false, bool isExit = false )
    {
        // The bonus result is cast to int and then clamped to between 0 and VideoClipScoreMax. For
        // example, with a max of 100, a bonus result of 130 becomes 100 and −5 becomes 0.
        int bonusScore = Mathf.Clamp((int)DataManager.get.ScreenplayTrees.AddBonusNumClips(score, screenplaySelected), 0, DataManager.get.db.GameBalance.VideoClipScoreMax.value);
        
        Debug.Log("Clip score Base = " + score + " Add Bonus Num Clips = " + (int)DataManager.get.ScreenplayTrees.AddBonusNumClips(score, screenplaySelected) + " Max Score Clip Value = " + DataManager.get.db.GameBalance.VideoClipScoreMax.value);

        VideoClip clip = new VideoClip();

        clip.id = VideoClip.GetUniqueId() + clips.Count;
        clip.connections_in = "000";
        clip.connections_out = "000";
        clip.pose = " ";
        clip.quality = 0;
        clip.score = bonusScore;
        clip.errors = 1;
        clip.audio_quality = 1;
        clip.time = 1f;
        clip.video_id = 0;
        clip.is_enter = isEnter;
        clip.is_exit = isExit;
        clip.state = VideoClipState.None;
        clip.trendName = trendName;
        clip.GeneratePins(pins);
        clip.GenerateVideoClipQuality();
        clip.SetClipState(eventFlag);

        clips.Add(clip);

        return clip;
    }

    public VideoClip CaptureStreamingClip(float score, bool isEnter = false, bool isExit = false)
    {
        // Random.Range with int arguments returns −2 to 2, because its upper bound is excluded.
        // The rounded SetRange value plus that offset is clamped to 2–6. For example, 6 + 2 = 8
        // becomes 6, and 3 − 2 = 1 becomes 2.
        int pins = Mathf.Clamp(Mathf.RoundToInt(score.SetRange(0, 10, 2, 6)) + Random.Range(-2, 3), 2, 6);

        // The float score is truncated, so 7.9 becomes 7. Streaming clips carry no reaction flag
        // and no trend.
        return CaptureClip((int)score, ReactionEventFlag.None, pins, TrendName.None, isEnter, isExit);
    }

    /// <summary>
    /// Requires that StartVideo has run and a screenplay is selected, because video and
    /// screenplaySelected are used without null checks.
    /// </summary>
    public void Save()
    {
        // The title is the screenplay name, plus " / " and the first selected item's name when any
        // items are selected.
        video.title = screenplaySelected.screenplayName.locale;
        if (selectedItems != null && selectedItems.Count > 0)
        {
            video.title += " / ";
            video.title += new ItemID(selectedItems[0].id_item).Locale;
        }
        video.state = VideoPublishState.Project;

        DataManager.get.db.Video.Save( video, true );

        // The first clip is forced to be an entry and the last to be an exit, whatever was
        // captured. A single clip becomes both.
        if (clips.Count > 0)
        {
            clips[0].is_enter = true;
            clips[0].connections_in = "000";

            clips[clips.Count - 1].is_exit = true;
            clips[clips.Count - 1].connections_out = "000";
        }

        foreach ( VideoClip clip in clips )
        {
            // The clip's video_id is set from video.id after the video row has been saved.
            clip.video_id = video.id;

            DataManager.get.db.VideoClip.Save(clip, true);

            clip.SaveAllImages();
        }

        foreach ( TrendName trend in trends )
        {
            // Popularity is clamped to a valid index into trendingPopularityColors. For example,
            // with 5 colors it is kept between 0 and 4.
            int popularity = Mathf.Clamp(DataManager.get.db.TrendData.GetByTrend(trend).GetPopularity(false), 0, SettingsManager.get.trendingPopularityColors.Length - 1);

            var videoTrend = new VideoTrend();
            videoTrend.id = 0;
            videoTrend.id_video = video.id;
            videoTrend.score = popularity;
            videoTrend.trend = trend;

            DataManager.get.db.VideoTrend.Save( videoTrend, true );
        }

        // Items are saved and marked used before the selection is reset. Afterward trends and
        // items are cleared, but video and clips remain until StartVideo runs again.
        generateVideoItem();
        selectionData.SetItemsAsUsed();
        selectionData.ResetSelectedAndEvents();

        trends.Clear();
        selectedItems.Clear();
    }
}
