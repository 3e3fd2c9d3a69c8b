/*
 * Holds one channel's record and converts it to and from tab-separated text. Loading takes two
 * steps: FillTranslator maps a header line's column names onto slots of a translator array, then
 * ParseData reads each row through that array and skips fields whose column is missing. FormatData
 * and GetColumnNames write the same twelve fields in the same order, so a written header lines up
 * with its rows. Static helpers turn a subscriber count into a tier through the subscriber goal
 * milestones, and a tier back into a subscriber range. SumAccumValues applies a video's deltas and
 * recomputes the tier.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DB
{
    using UnityEngine;
	
    [System.Serializable]
    public class Channel : DAOData
    {
        /// <summary>
        /// Zero means unassigned. The id setter and AutoIncrement only assign it while it is zero,
        /// but ParseData and the copy constructor write the field directly.
        /// </summary>
        [SerializeField] private int _id; 
        [SerializeField] private string _name; 
        [SerializeField] private YoutuberID _owner; 
        [SerializeField] private ChannelType _channel_type; 
        [SerializeField] private ChannelMode _channel_mode; 
        [SerializeField] private YoutuberLevel _youtuber_level; 
        [SerializeField] private int _views; 
        [SerializeField] private int _followers; 
        [SerializeField] private float _money; 
        [SerializeField] private string _AI_level; 
        [SerializeField] private int _ranking; 
        [SerializeField] private int _num_videos; 
    
        /// <summary>
        /// Autonumerico
        /// </summary>
        public int id { get => _id;
            // Once the id is non-zero, any further assignment throws, even one that repeats the
            // same value.
            set { if (_id == 0) _id = value; else throw new ArgumentException("no puedes cambiar el id una vez establecido", "original"); }
        }

        public string name { get => _name;
            set => _name = value;
        }

        public YoutuberID owner { get => _owner;
            set => _owner = value;
        }

        public ChannelType channel_type { get => _channel_type;
            set => _channel_type = value;
        }

        public ChannelMode channel_mode { get => _channel_mode;
            set => _channel_mode = value;
        }

        public YoutuberLevel youtuber_level { get => _youtuber_level;
            set => _youtuber_level = value;
        }

        public int views { get => _views;
            set => _views = value;
        }

        public int followers { get => _followers;
            set => _followers = value;
        }

        public float money { get => _money;
            set => _money = value;
        }

        public string AI_level { get => _AI_level;
            set => _AI_level = value;
        }

        public int ranking { get => _ranking;
            set => _ranking = value;
        }

        public int num_videos { get => _num_videos;
            set => _num_videos = value;
        }

        public Channel() { }

        /// <summary>
        /// Reads through the getters but writes the backing fields, so a non-zero id is copied
        /// without going through the setter's once-only rule.
        /// </summary>
        public Channel(Channel o)
        {
            _id = o.id;
            _name = o.name;
            _owner = o.owner;
            _channel_type = o.channel_type;
            _channel_mode = o.channel_mode;
            _youtuber_level = o.youtuber_level;
            _views = o.views;
            _followers = o.followers;
            _money = o.money;
            _AI_level = o.AI_level;
            _ranking = o.ranking;
            _num_videos = o.num_videos;
        }
        /// <summary>
        /// Slot i of traductor holds the row column for the i-th field in declaration order, and -1
        /// leaves that field at its current value. Rows with fewer tab-separated parts than
        /// numberOfFields are logged and rejected with false before any field is touched. traductor
        /// needs at least twelve slots.
        /// </summary>
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            // Split keeps empty strings between adjacent tabs, so an empty field still occupies
            // its column. The trailing tab written by FormatData adds one extra empty element at
            // the end.
            string[] t = tsv.Split('\t');
            if (t.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data Channel " + t.Length + " " + numberOfFields + "</color>");
                return false;
            }
            // The order of these twelve reads must match the slot order in FillTranslator. i
            // advances even when a field is skipped, so every later field keeps its slot.
            int i = 0;
            if(traductor[i] >= 0) _id = parseint(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _name = parsestring(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _owner = this.parseenum<YoutuberID>(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _channel_type = this.parseenum<ChannelType>(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _channel_mode = this.parseenum<ChannelMode>(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _youtuber_level = this.parseenum<YoutuberLevel>(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _views = parseint(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _followers = parseint(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _money = parsefloat(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _AI_level = parsestring(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _ranking = parseint(t[traductor[i]]);
			++i;
            if(traductor[i] >= 0) _num_videos = parseint(t[traductor[i]]);
			++i;
            return true;
        }

        /// <summary>
        /// au is the running counter. With _id 0 and au 7, the id becomes 8 and 8 is returned. With
        /// _id 10 and au 7, 11 is returned and the id is kept. With _id 5 and au 7, 7 comes back
        /// unchanged.
        /// </summary>
        public int AutoIncrement(int au)
        {
            if(_id == 0)
                _id = ++au;
            else if(_id >= au)
                au = _id + 1;
            return au;
        }

        /// <summary>
        /// Every slot is reset to -1 first, so absent columns and any slots past the twelfth read
        /// as skipped. IndexOf is case-sensitive and returns the first match for a duplicated name.
        /// Trim drops the trailing tab that GetColumnNames writes. For example, "id\tname\tmoney"
        /// returns 3 and sets slot 0 to 0, slot 1 to 1 and slot 8 (money) to 2, with all other
        /// slots at -1.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
        {
            var columns = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++)
                translator[i] = -1;
            int j = 0;
            translator[j] = columns.IndexOf("id");
			++j;
            translator[j] = columns.IndexOf("name");
			++j;
            translator[j] = columns.IndexOf("owner");
			++j;
            translator[j] = columns.IndexOf("channel_type");
			++j;
            translator[j] = columns.IndexOf("channel_mode");
			++j;
            translator[j] = columns.IndexOf("youtuber_level");
			++j;
            translator[j] = columns.IndexOf("views");
			++j;
            translator[j] = columns.IndexOf("followers");
			++j;
            translator[j] = columns.IndexOf("money");
			++j;
            translator[j] = columns.IndexOf("AI_level");
			++j;
            translator[j] = columns.IndexOf("ranking");
			++j;
            translator[j] = columns.IndexOf("num_videos");
			++j;
			return columns.Count;
        }

        /// <summary>
        /// Newlines inside the string fields are written as a literal backslash-n so a record stays
        /// on one line, and null strings become empty fields. Enums are appended by name, and every
        /// field, including the last, is followed by a tab.
        /// </summary>
        public override string FormatData()
        {
            StringBuilder s = new StringBuilder();
            s.Append( _id );
            s.Append( '\t' );
            if( _name != null ) s.Append( _name.Replace("\n", "\\n") );
            s.Append( '\t' );
            s.Append( _owner );
            s.Append( '\t' );
            s.Append( _channel_type );
            s.Append( '\t' );
            s.Append( _channel_mode );
            s.Append( '\t' );
            s.Append( _youtuber_level );
            s.Append( '\t' );
            s.Append( _views );
            s.Append( '\t' );
            s.Append( _followers );
            s.Append( '\t' );
            s.Append( _money );
            s.Append( '\t' );
            if( _AI_level != null ) s.Append( _AI_level.Replace("\n", "\\n") );
            s.Append( '\t' );
            s.Append( _ranking );
            s.Append( '\t' );
            s.Append( _num_videos );
            s.Append( '\t' );
            return s.ToString();
        }

        /// <summary>
        /// Must list the same names, in the same order, as FormatData's fields and FillTranslator's
        /// lookups, ending with the same trailing tab.
        /// </summary>
        public override string GetColumnNames()
        {
            StringBuilder s = new StringBuilder();
            s.Append( "id" );
            s.Append('\t');
            s.Append( "name" );
            s.Append('\t');
            s.Append( "owner" );
            s.Append('\t');
            s.Append( "channel_type" );
            s.Append('\t');
            s.Append( "channel_mode" );
            s.Append('\t');
            s.Append( "youtuber_level" );
            s.Append('\t');
            s.Append( "views" );
            s.Append('\t');
            s.Append( "followers" );
            s.Append('\t');
            s.Append( "money" );
            s.Append('\t');
            s.Append( "AI_level" );
            s.Append('\t');
            s.Append( "ranking" );
            s.Append('\t');
            s.Append( "num_videos" );
            s.Append('\t');
            return s.ToString();
        }

        /// <summary>
        /// The tier depends only on the id of the subscriber milestone returned for this count, so
        /// milestone ids 1 to 6 must rise with the tiers. No milestone gives None, and id 6 or any
        /// id outside 1 to 5 gives BlueDiamond.
        /// </summary>
        public static YoutuberLevel GetYoutuberLevel(int subs)
        {
            YoutuberLevel youtuber_level = YoutuberLevel.None;
            GoalsMilestones goalMillestone = DataManager.get.db.GoalsMilestones.GetGoalMilestone(subs, GoalMilestone.Subs);
            if (goalMillestone != null)
            {
                switch(goalMillestone.id)
                {
                    case 1:
                        youtuber_level = YoutuberLevel.Bronze;
                        break;
                    case 2:
                        youtuber_level = YoutuberLevel.Silver;
                        break;
                    case 3:
                        youtuber_level = YoutuberLevel.Gold;
                        break;
                    case 4:
                        youtuber_level = YoutuberLevel.Diamond;
                        break;
                    case 5:
                        youtuber_level = YoutuberLevel.Ruby;
                        break;
                    case 6:
                    default:
                        youtuber_level = YoutuberLevel.BlueDiamond;
                        break;
                }
            }

            return youtuber_level;
        }

        public static (int, int) GetSubsRangeByLevel(YoutuberLevel level)
        {
            // Loads only the subscriber milestones, sorted by ascending goal, before the lookups
            // by id below.
            DataManager.get.db.GoalsMilestones.FillData(x => x.GoalMilestone == GoalMilestone.Subs, (a, b) => a.goal.CompareTo(b.goal), -1, false);
            int min = 0;
            int max = 0;
            // A tier's bounds are the goal of the milestone whose id is its own rank and the goal
            // of the next id. For example, Silver gives (goal of 2, goal of 3), None starts at 0,
            // and BlueDiamond ends at int.MaxValue.
            switch (level)
            {
                case YoutuberLevel.None:
                default:
                    min = 0;
                    max = DataManager.get.db.GoalsMilestones.GetByID(1).goal;
                    break;
                case YoutuberLevel.Bronze:
                    min = DataManager.get.db.GoalsMilestones.GetByID(1).goal;
                    max = DataManager.get.db.GoalsMilestones.GetByID(2).goal;
                    break;
                case YoutuberLevel.Silver:
                    min = DataManager.get.db.GoalsMilestones.GetByID(2).goal;
                    max = DataManager.get.db.GoalsMilestones.GetByID(3).goal;
                    break;
                case YoutuberLevel.Gold:
                    min = DataManager.get.db.GoalsMilestones.GetByID(3).goal;
                    max = DataManager.get.db.GoalsMilestones.GetByID(4).goal;
                    break;
                case YoutuberLevel.Diamond:
                    min = DataManager.get.db.GoalsMilestones.GetByID(4).goal;
                    max = DataManager.get.db.GoalsMilestones.GetByID(5).goal;
                    break;
                case YoutuberLevel.Ruby:
                    min = DataManager.get.db.GoalsMilestones.GetByID(5).goal;
                    max = DataManager.get.db.GoalsMilestones.GetByID(6).goal;
                    break;
                case YoutuberLevel.BlueDiamond:
                    min = DataManager.get.db.GoalsMilestones.GetByID(6).goal;
                    max = int.MaxValue;
                    break;
            }
            return (min, max);
        }

        /// <summary>
        /// Takes the first TierColors entry for the tier. Without a UIManager or a matching entry
        /// it returns Color.clear, which is fully transparent.
        /// </summary>
        public static Color GetColorByTier(YoutuberLevel level)
        {
            if (UIManager.get != null && UIManager.get.TierColors.Exists(x => x.Tier == level))
                return UIManager.get.TierColors.Find(x => x.Tier == level).Color;

            return Color.clear;
        }

        /// <summary>
        /// Views are added without any clamp, while followers pass through AddFollowers' clamp and
        /// broadcast. The tier is then rebuilt from the new follower count. The result is true only
        /// if a delta is positive, so a drop-only change returns false even though state changed.
        /// </summary>
        public bool SumAccumValues(VideoDataChanges changes)
        {
            views += changes.viewsDelta;
            AddFollowers(changes.followersDelta);
            youtuber_level = GetYoutuberLevel(followers);
            return changes.viewsDelta > 0 || changes.followersDelta > 0;            
        }

        public void AddFollowers(int addFollowersNum)
        {
            // For example, 100 followers with a delta of -250 become 0, and the upper bound comes
            // from GameBalance.MaxChannelSubs.
            followers = Mathf.Clamp(followers + addFollowersNum, 0, DataManager.get.db.GameBalance.MaxChannelSubs.value);
            // Fires on every call, even when the clamp leaves the count unchanged.
            ManagerSingleton<DataManager>.get.channelStatsChanged.Broadcast();
        }
    }
}
