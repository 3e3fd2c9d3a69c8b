/*
 * Holds one character's fixed table row and drives that character's relationship with the player.
 * ParseData, FillTranslator, FormatData and GetColumnNames share one fixed column order.
 * FillTranslator maps header names to column positions, ParseData reads a tab-separated row
 * through that map, and FormatData writes the row back under the headers from GetColumnNames.
 * Changing state such as relation level and points is not kept here; every access reads or writes
 * the YoutuberData row with the same id. The social methods keep relation_points inside the band
 * of a cached SocialRelationLevels row, move between bands when points overflow, clamp levels to
 * the character's min and max relationship, and gate interactions by daily and weekly counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB
{
    /// <summary>
    /// Fixed table columns are copied into private serialized fields, and the social methods below
    /// apply mutable relationship rules on top of the saved YoutuberData row.
    /// </summary>
    [Serializable]
    public class Youtuber : DAOData
    {
        /// <summary>
        /// Columns of the static row, in the same order as FillTranslator and FormatData;
        /// [SerializeField] lets Unity serialize these private fields while the getters below keep
        /// them read-only.
        /// </summary>
        [SerializeField]
        private YoutuberID _id;
        [SerializeField]
        private string _initial_name;
        [SerializeField]
        private bool _player_controlled;
        [SerializeField]
        private ESex _initial_sex;
        [SerializeField]
        private ESexInterest _sex_interest;
        [SerializeField]
        private bool _is_youtuber;
        [SerializeField]
        private int _InicialFollowers;
        [SerializeField]
        private ChannelMode _channel_mode;
        [SerializeField]
        private SocialRelationLevel _initial_relation_level;
        [SerializeField]
        private SocialRelationLevel _min_level_visibility;
        [SerializeField]
        private int _initial_birthday_day;
        [SerializeField]
        private ESeasonOfYear _initial_birthday_season;
        [SerializeField]
        private MaritalStatus _initial_marital_status;
        [SerializeField]
        private TrendName _profession_trend;
        [SerializeField]
        private string _profession;
        [SerializeField]
        private SceneType _preferred_store;
        /// <summary>
        /// Lower and upper bounds that ModifyRelationLevel clamps every level change to;
        /// ProcessDaily also skips its Ignore adjustment once relation_level equals
        /// max_relationship.
        /// </summary>
        [SerializeField]
        private SocialRelationLevel _min_relationship;
        [SerializeField]
        private SocialRelationLevel _max_relationship;
        [SerializeField]
        private bool _can_be_collaborator;
        [SerializeField]
        private TierCC _tier;
        [SerializeField]
        private bool _can_live_with_player;
        [SerializeField]
        private bool _isStoryNPC;
        [SerializeField]
        private bool _availableForOrders;

        /// <summary>
        /// Result of CanInteract. DayComplete is returned when today's cap is reached, even if the
        /// weekly cap is also full; WeekComplete is returned only when today still has room but the
        /// week does not.
        /// </summary>
        public enum InteractionAvailability
        {
            Available,
            DayComplete,
            WeekComplete
        }

        /// <summary>
        /// Read-only views of the columns; only ParseData and the copy constructor assign the
        /// backing fields.
        /// </summary>
        public YoutuberID id { get { return _id; } }
        public string initial_name { get { return _initial_name; } }
        public bool player_controlled { get { return _player_controlled; } }
        public ESex initial_sex { get { return _initial_sex; } }
        public ESexInterest sex_interest { get { return _sex_interest; } }
        public bool is_youtuber { get { return _is_youtuber; } }
        public int InicialFollowers { get { return _InicialFollowers; } }
        public ChannelMode channel_mode { get { return _channel_mode; } }
        public SocialRelationLevel initial_relation_level { get { return _initial_relation_level; } }
        public SocialRelationLevel min_level_visibility { get { return _min_level_visibility; } }
        public int initial_birthday_day { get { return _initial_birthday_day; } }
        public ESeasonOfYear initial_birthday_season { get { return _initial_birthday_season; } }
        public MaritalStatus initial_marital_status { get { return _initial_marital_status; } }
        public TrendName profession_trend { get { return _profession_trend; } }
        public string profession { get { return _profession; } }
        public SceneType preferred_store { get { return _preferred_store; } }
        public SocialRelationLevel min_relationship { get { return _min_relationship; } }
        public SocialRelationLevel max_relationship { get { return _max_relationship; } }
        public bool can_be_collaborator { get { return _can_be_collaborator; } }
        public TierCC tier { get { return _tier; } }
        public bool can_live_with_player { get { return _can_live_with_player; } }
        public bool isStoryNPC { get { return _isStoryNPC; } }
        public bool availableForOrders { get { return _availableForOrders; } }

        public Youtuber()
        {
        }

        /// <summary>
        /// Copies all 23 table columns from o. The gifts list and the cached currentLevel are not
        /// assigned, so the copy starts with both null: currentLevel is reloaded on first use and
        /// gifts only through LoadGifts.
        /// </summary>
        public Youtuber(Youtuber o)
        {
            this._id = o.id;
            this._initial_name = o.initial_name;
            this._player_controlled = o.player_controlled;
            this._initial_sex = o.initial_sex;
            this._sex_interest = o.sex_interest;
            this._is_youtuber = o.is_youtuber;
            this._InicialFollowers = o.InicialFollowers;
            this._channel_mode = o.channel_mode;
            this._initial_relation_level = o.initial_relation_level;
            this._min_level_visibility = o.min_level_visibility;
            this._initial_birthday_day = o.initial_birthday_day;
            this._initial_birthday_season = o.initial_birthday_season;
            this._initial_marital_status = o.initial_marital_status;
            this._profession_trend = o.profession_trend;
            this._profession = o.profession;
            this._preferred_store = o.preferred_store;
            this._min_relationship = o.min_relationship;
            this._max_relationship = o.max_relationship;
            this._can_be_collaborator = o.can_be_collaborator;
            this._tier = o.tier;
            this._can_live_with_player = o.can_live_with_player;
            this._isStoryNPC = o.isStoryNPC;
            this._availableForOrders = o.availableForOrders;
        }

        /// <summary>
        /// Reads one tab-separated row. traductor[i] gives the column holding the i-th field, in
        /// the order FillTranslator writes them, and -1 means the header had no such column. If the
        /// row has fewer than numberOfFields columns, it returns false without changing anything.
        /// Otherwise fields whose column is missing keep their current values and it returns true.
        /// </summary>
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] field = tsv.Split('\t');
            // If numberOfFields is the header count that FillTranslator returned, every
            // non-negative traductor entry is below it, so passing this check keeps the field
            // indexing below in range.
            if (field.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data Youtuber " + field.Length + " " + numberOfFields + "</color>");
                return false;
            }
            // i walks the fields in the fixed order and advances whether or not the column exists,
            // so each block must stay at the same position as its IndexOf line in FillTranslator.
            int i = 0;
            {
                {
                    // Example: with the header "initial_name\tid", traductor[0] is 1, so the id is
                    // parsed from the second column of the row.
                    if (traductor[i] >= 0)
                        this._id = parseenum<YoutuberID>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._initial_name = parsestring((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._player_controlled = parsebool((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._initial_sex = parseenum<ESex>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._sex_interest = parseenum<ESexInterest>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._is_youtuber = parsebool((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._InicialFollowers = parseint((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._channel_mode = parseenum<ChannelMode>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._initial_relation_level = parseenum<SocialRelationLevel>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._min_level_visibility = parseenum<SocialRelationLevel>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    // Kept as a plain int; IsBirthDay compares the saved birthday_day against
                    // DayOfSeason plus one.
                    if (traductor[i] >= 0)
                        this._initial_birthday_day = parseint((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._initial_birthday_season = parseenum<ESeasonOfYear>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._initial_marital_status = parseenum<MaritalStatus>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._profession_trend = parseenum<TrendName>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._profession = parsestring((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._preferred_store = parseenum<SceneType>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._min_relationship = parseenum<SocialRelationLevel>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._max_relationship = parseenum<SocialRelationLevel>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._can_be_collaborator = parsebool((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._tier = parseenum<TierCC>(field[traductor[i]]);
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._can_live_with_player = parsebool((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._isStoryNPC = parsebool((field[traductor[i]]));
                }
                ++i;
            }
            {
                {
                    if (traductor[i] >= 0)
                        this._availableForOrders = parsebool((field[traductor[i]]));
                }
                ++i;
            }

            return true;
        }

        /// <summary>
        /// Returns au unchanged, so no id is taken from a counter for this row type.
        /// </summary>
        public int AutoIncrement(int au)
        {
            return au;
        }

        /// <summary>
        /// Builds the column map for ParseData from a tab-separated header line: translator[k]
        /// becomes the header position of the k-th field, or -1 when that header is absent.
        /// translator must hold at least 23 entries because 23 slots are written, and any slots
        /// beyond them stay -1. Returns the number of header columns.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
        {
            // Trim removes leading and trailing whitespace such as a line ending, so the last
            // header name still matches. IndexOf is case-sensitive and returns the first match, so
            // a duplicated header maps to its first column.
            List<string> fieldNames = new List<string>(campos.Trim().Split('\t'));
            // Cleared first so any slot not written below reads as a missing column.
            for (int i = 0; i < translator.Length; i++)
                translator[i] = -1;
            int pos = 0;
            {
                translator[pos] = fieldNames.IndexOf("id"); pos++;
                translator[pos] = fieldNames.IndexOf("initial_name"); pos++;
                translator[pos] = fieldNames.IndexOf("player_controlled"); pos++;
                translator[pos] = fieldNames.IndexOf("initial_sex"); pos++;
                translator[pos] = fieldNames.IndexOf("sex_interest"); pos++;
                translator[pos] = fieldNames.IndexOf("is_youtuber"); pos++;
                translator[pos] = fieldNames.IndexOf("InicialFollowers"); pos++;
                translator[pos] = fieldNames.IndexOf("channel_mode"); pos++;
                translator[pos] = fieldNames.IndexOf("initial_relation_level"); pos++;
                translator[pos] = fieldNames.IndexOf("min_level_visibility"); pos++;
                translator[pos] = fieldNames.IndexOf("initial_birthday_day"); pos++;
                translator[pos] = fieldNames.IndexOf("initial_birthday_season"); pos++;
                translator[pos] = fieldNames.IndexOf("initial_marital_status"); pos++;
                translator[pos] = fieldNames.IndexOf("profession_trend"); pos++;
                translator[pos] = fieldNames.IndexOf("profession"); pos++;
                translator[pos] = fieldNames.IndexOf("preferred_store"); pos++;
                translator[pos] = fieldNames.IndexOf("min_relationship"); pos++;
                translator[pos] = fieldNames.IndexOf("max_relationship"); pos++;
                translator[pos] = fieldNames.IndexOf("can_be_collaborator"); pos++;
                translator[pos] = fieldNames.IndexOf("tier"); pos++;
                translator[pos] = fieldNames.IndexOf("can_live_with_player"); pos++;
                translator[pos] = fieldNames.IndexOf("isStoryNPC"); pos++;
                translator[pos] = fieldNames.IndexOf("availableForOrders"); pos++;
            }
            return fieldNames.Count;
        }

        /// <summary>
        /// Writes the fields in the same order as GetColumnNames, each followed by a tab, including
        /// the last one. StringBuilder.Append writes enums by name and bools as True or False.
        /// </summary>
        public override string FormatData()
        {
            var builder = new StringBuilder();
            {
                builder.Append(this._id);
                builder.Append('\t');
            }
            {
                // Newlines are escaped as a backslash followed by n so the row stays on one line.
                // A null string writes an empty field but still emits its tab, which keeps later
                // columns aligned.
                if (this._initial_name != null)
                {
                    builder.Append(this._initial_name.Replace("\n", "\\n"));
                }
                builder.Append('\t');
            }
            {
                builder.Append(this._player_controlled);
                builder.Append('\t');
            }
            {
                builder.Append(this._initial_sex);
                builder.Append('\t');
            }
            {
                builder.Append(this._sex_interest);
                builder.Append('\t');
            }
            {
                builder.Append(this._is_youtuber);
                builder.Append('\t');
            }
            {
                builder.Append(this._InicialFollowers);
                builder.Append('\t');
            }
            {
                builder.Append(this._channel_mode);
                builder.Append('\t');
            }
            {
                builder.Append(this._initial_relation_level);
                builder.Append('\t');
            }
            {
                builder.Append(this._min_level_visibility);
                builder.Append('\t');
            }
            {
                builder.Append(this._initial_birthday_day);
                builder.Append('\t');
            }
            {
                builder.Append(this._initial_birthday_season);
                builder.Append('\t');
            }
            {
                builder.Append(this._initial_marital_status);
                builder.Append('\t');
            }
            {
                builder.Append(this._profession_trend);
                builder.Append('\t');
            }
            {
                if (this._profession != null)
                {
                    builder.Append(this._profession.Replace("\n", "\\n"));
                }
                builder.Append('\t');
            }
            {
                builder.Append(this._preferred_store);
                builder.Append('\t');
            }
            {
                builder.Append(this._min_relationship);
                builder.Append('\t');
            }
            {
                builder.Append(this._max_relationship);
                builder.Append('\t');
            }
            {
                builder.Append(this._can_be_collaborator);
                builder.Append('\t');
            }
            {
                builder.Append(this._tier);
                builder.Append('\t');
            }
            {
                builder.Append(this._can_live_with_player);
                builder.Append('\t');
            }
            {
                builder.Append(this._isStoryNPC);
                builder.Append('\t');
            }
            {
                builder.Append(this._availableForOrders);
                builder.Append('\t');
            }

            return builder.ToString();
        }

        /// <summary>
        /// Header line in the same order and with the same names that FillTranslator looks up; like
        /// FormatData, it ends with a trailing tab.
        /// </summary>
        public override string GetColumnNames()
        {
            var builder = new StringBuilder();
            {
                builder.Append("id");
                builder.Append('\t');
            }
            {
                builder.Append("initial_name");
                builder.Append('\t');
            }
            {
                builder.Append("player_controlled");
                builder.Append('\t');
            }
            {
                builder.Append("initial_sex");
                builder.Append('\t');
            }
            {
                builder.Append("sex_interest");
                builder.Append('\t');
            }
            {
                builder.Append("is_youtuber");
                builder.Append('\t');
            }
            {
                builder.Append("InicialFollowers");
                builder.Append('\t');
            }
            {
                builder.Append("channel_mode");
                builder.Append('\t');
            }
            {
                builder.Append("initial_relation_level");
                builder.Append('\t');
            }
            {
                builder.Append("min_level_visibility");
                builder.Append('\t');
            }
            {
                builder.Append("initial_birthday_day");
                builder.Append('\t');
            }
            {
                builder.Append("initial_birthday_season");
                builder.Append('\t');
            }
            {
                builder.Append("initial_marital_status");
                builder.Append('\t');
            }
            {
                builder.Append("profession_trend");
                builder.Append('\t');
            }
            {
                builder.Append("profession");
                builder.Append('\t');
            }
            {
                builder.Append("preferred_store");
                builder.Append('\t');
            }
            {
                builder.Append("min_relationship");
                builder.Append('\t');
            }
            {
                builder.Append("max_relationship");
                builder.Append('\t');
            }
            {
                builder.Append("can_be_collaborator");
                builder.Append('\t');
            }
            {
                builder.Append("tier");
                builder.Append('\t');
            }
            {
                builder.Append("can_live_with_player");
                builder.Append('\t');
            }
            {
                builder.Append("isStoryNPC");
                builder.Append('\t');
            }
            {
                builder.Append("availableForOrders");
                builder.Append('\t');
            }

            return builder.ToString();
        }

        #region YoutuberData

        /// <summary>
        /// Each property in this region fetches the YoutuberData row for this id on every access.
        /// Getters return a fixed default when DataManager.get or the row is missing. Setters then
        /// do nothing, so a write made before the row exists is lost.
        /// </summary>
        public string name
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.name;
                    }
                }
                return null;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.name = value;
                    }
                }
            }
        }

        public ESex sex
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.sex;
                    }
                }
                return ESex.Female;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.sex = value;
                    }
                }
            }
        }

        public int birthday_day
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.birthday_day;
                    }
                }
                return 0;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.birthday_day = value;
                    }
                }
            }
        }

        public ESeasonOfYear birthday_season
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.birthday_season;
                    }
                }
                return ESeasonOfYear.Winter;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.birthday_season = value;
                    }
                }
            }
        }

        public MaritalStatus marital_status
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.marital_status;
                    }
                }
                return MaritalStatus.None;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.marital_status = value;
                    }
                }
            }
        }

        public SocialRelationLevel next_relation_level
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.next_relation_level;
                    }
                }
                return SocialRelationLevel.Hater;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.next_relation_level = value;
                    }
                }
            }
        }

        public SocialRelationLevel relation_level
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.relation_level;
                    }
                }
                // With no row, the level reads as Hater, and IncrementRelation ignores every
                // change for Hater.
                return SocialRelationLevel.Hater;
            }
            // Besides storing the level, reaching Married publishes this character's localized
            // name as the "partner" game variable. The name is read through the name property, so
            // it depends on the same row.
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.relation_level = value;
                        if (youtuberData.relation_level == SocialRelationLevel.Married)
                        {
                            LocaleManager.SetGameVar("partner", LocaleManager.getLiteral(name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raw points. The social code keeps them inside the current level's band, apart from the
        /// temporary overshoot that IncrementRelation allows.
        /// </summary>
        public int relation_points
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.relation_points;
                    }
                }
                return 0;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.relation_points = value;
                    }
                }
            }
        }

        public int collaborator
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.collaborator;
                    }
                }
                return 0;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.collaborator = value;
                    }
                }
            }
        }

        public Mood mood
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.mood;
                    }
                }
                return Mood.None;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.mood = value;
                    }
                }
            }
        }

        public float mood_last_update
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.mood_last_update;
                    }
                }
                return 0.0f;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.mood_last_update = value;
                    }
                }
            }
        }

        public bool living_with_player
        {
            get
            {
                if (DataManager.get != null)
                {
                    YoutuberData value = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (value != null)
                    {
                        return value.living_with_player;
                    }
                }
                return false;
            }
            set
            {
                if (DataManager.get != null)
                {
                    YoutuberData youtuberData = DataManager.get.db.YoutuberData.GetByYoutuber_Id(this.id);
                    if (youtuberData != null)
                    {
                        youtuberData.living_with_player = value;
                    }
                }
            }
        }
        #endregion

        #region YoutubersGift
        /// <summary>
        /// Null until LoadGifts runs; each call replaces the list with a new query result for this
        /// id.
        /// </summary>
        public List<YoutubersGift> gifts;

        public void LoadGifts()
        {
            gifts = DataManager.get.db.YoutubersGift.FillById_Youtuber(this.id);
        }
        #endregion

        #region Social
        /// <summary>
        /// Added to the current game time to set when the relation-change notification expires.
        /// </summary>
        private static readonly float TIME_INCREASE_RELATION_NOTIFICATION_DURATION = 2.5f;
        /// <summary>
        /// Cached SocialRelationLevels row for relation_level, holding that band's min and max
        /// points. It starts null and is loaded lazily. Setting relation_level through the property
        /// does not refresh it, so each method here that changes the level also assigns or reloads
        /// this field.
        /// </summary>
        private SocialRelationLevels currentLevel;

        /// <summary>
        /// Re-derives the level from the points once they have left the cached band. It runs after
        /// every point change in IncrementRelation and before GetRelationPercent reads the band.
        /// </summary>
        private void GetSocialRelationLevel()
        {
            if (this.currentLevel == null)
            {
                LoadRelationLevel();
            }

            // Only points outside currentLevel's min to max range trigger a lookup; inside the
            // band nothing changes.
            if (this.relation_points > this.currentLevel.relation_points_max || this.relation_points < this.currentLevel.relation_points_min)
            {
                // Finds the band that contains the points. If none is found, the points stay out
                // of band and nothing else happens.
                SocialRelationLevels socialRelationLevels = DataManager.get.db.SocialRelationLevels.GetRelationByPoints(this.relation_points);
                if (socialRelationLevels != null)
                {
                    SocialRelationLevel relationshipLevel = socialRelationLevels.relation_type;
                    if (relationshipLevel != this.relation_level)
                    {
                        // Falling by points out of Lover or higher drops the character to
                        // Acquaintance at that band's minimum points, instead of to the band where
                        // the points landed.
                        if (this.relation_level >= SocialRelationLevel.Lover && relationshipLevel < SocialRelationLevel.Lover)
                        {
                            this.currentLevel = DataManager.get.db.SocialRelationLevels.GetByRelation_Type(SocialRelationLevel.Acquaintance);
                            this.relation_level = SocialRelationLevel.Acquaintance;
                            this.relation_points = this.currentLevel.relation_points_min;
                        }
                        else if (this.relation_level >= SocialRelationLevel.Married && relationshipLevel < SocialRelationLevel.Married)
                        {
                            // Falling from Married or higher to a lower band pins the level at
                            // Married, with points at the Married band's minimum.
                            this.currentLevel = DataManager.get.db.SocialRelationLevels.GetByRelation_Type(SocialRelationLevel.Married);
                            this.relation_level = SocialRelationLevel.Married;
                            this.relation_points = this.currentLevel.relation_points_min;
                        }
                        else
                        {
                            // Other changes are logged with the level held before the move,
                            // because relation_level has not been updated yet at this point.
                            AnalyticsTracker.TrackEvent(AnalyticsCategoty.NPC, "FriendshipLevel", this.id.ToString(), (int)this.relation_level);
                        }
                    }

                    // Avoid change between boyfriend level to the marry level
                    if (this.relation_level < SocialRelationLevel.Married && relationshipLevel >= SocialRelationLevel.Married)
                    {
                        // Points are capped at the current band's maximum, and the method returns
                        // before ModifyRelationLevel. Example: a Boyfriend band ending at 999 with
                        // 1050 points leaves the level unchanged and sets the points to 999.
                        this.relation_points = this.currentLevel.relation_points_max;
                        return;
                    }

                    // ModifyRelationLevel clamps the found level to
                    // min_relationship..max_relationship and resets the points to the new band's
                    // edge. After the Acquaintance drop above, this call can move the level again
                    // to the looked-up band.
                    this.ModifyRelationLevel(socialRelationLevels.relation_type);
                }
            }
        }

        /// <summary>
        /// Adds value points and lets GetSocialRelationLevel move the level. Hater ignores every
        /// change and Unknown ignores losses. With addNotification, it queues a
        /// FriendRelationLevelChanged notification carrying the earlier level name and the points
        /// before and after, then refreshes the story NPC's icons.
        /// </summary>
        public void IncrementRelation(int value, bool addNotification = true)
        {
            if (this.relation_level == SocialRelationLevel.Hater ||
                (this.relation_level == SocialRelationLevel.Unknown && value < 0))
            {
                return;
            }

            if (this.currentLevel == null)
            {
                LoadRelationLevel();
            }

            // Captured before the change so the notification reports the starting level and points
            // even when the level moves.
            string relationLevelName = this.relation_level.ToString();
            int prev_points = this.relation_points;
            // The floor is the band minimum, so a loss here never takes points below the current
            // band. The ceiling allows up to 1000 past the band maximum, so GetSocialRelationLevel
            // can see the overflow. Example: band 200..399, points 390 and value 30 give 420,
            // which is out of band and triggers a level lookup.
            this.relation_points = Mathf.Clamp(this.relation_points + value, this.currentLevel.relation_points_min, this.currentLevel.relation_points_max + 1000);
            GetSocialRelationLevel();
            if (addNotification)
            {
                // param2 is read after the level update, so it shows the points after any reset to
                // a new band edge.
                NotificationManager.get.AddNotification(
                    new Notification()
                    {
                        notification_queue = NotificationQueueType.FriendRelationLevelChanged,
                        owner = this.id,
                        expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + TIME_INCREASE_RELATION_NOTIFICATION_DURATION,
                        extra_data = relationLevelName,
                        param1 = prev_points.ToString(),
                        param2 = this.relation_points.ToString()
                    });

                StoryNPCController storyNPCController = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(this.id);
                // Only a story NPC that is present in the current scene refreshes its icons;
                // otherwise nothing is shown.
                if (storyNPCController != null && storyNPCController.IsInscene(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene))
                {
                    storyNPCController.ShowNPCIcons();
                }
            }
        }

        /// <summary>
        /// Returns progress through the current band from 0 to 1, after GetSocialRelationLevel has
        /// settled the level. Example: band 100..200 with 150 points gives 50 / 100 = 0.5, computed
        /// in float. A band whose min equals its max returns 1.
        /// </summary>
        public float GetRelationPercent()
        {
            GetSocialRelationLevel();
            float division = this.currentLevel.relation_points_max - this.currentLevel.relation_points_min;
            if (division != 0)
            {
                float percentage = (this.relation_points - this.currentLevel.relation_points_min) / division;
                // For negative points, the ratio is replaced by 2 minus itself before clamping to
                // 0..1.
                if (this.relation_points < 0)
                {
                    percentage = 2 - percentage;
                }

                return Mathf.Clamp01(percentage);
            }
            return 1;
        }

        /// <summary>
        /// Must run after relation_level changes so the cached band matches the level.
        /// </summary>
        private void LoadRelationLevel()
        {
            this.currentLevel = DataManager.get.db.SocialRelationLevels.GetByRelation_Type(this.relation_level);
        }

        /// <summary>
        /// Sets the level to newLevel clamped to min_relationship..max_relationship and returns
        /// true only if the level actually changed. With activateHSNextDay, an in-range level is
        /// not applied; it goes to DelayHeartSceneActiation instead. An out-of-range
        /// level is still clamped.
        /// </summary>
        public bool ModifyRelationLevel(SocialRelationLevel newLevel, bool activateHSNextDay = false)
        {
            SocialRelationLevel prevRelation = this.relation_level;

            if (newLevel >= min_relationship && newLevel <= max_relationship && activateHSNextDay == false)
            {
                this.currentLevel = DataManager.get.db.SocialRelationLevels.GetByRelation_Type(newLevel);
                this.relation_level = newLevel;
            }
            else if (newLevel < min_relationship)
            {
                this.currentLevel = DataManager.get.db.SocialRelationLevels.GetByRelation_Type(min_relationship);
                this.relation_level = this.currentLevel.relation_type;
            }
            else if (newLevel > max_relationship)
            {
                this.currentLevel = DataManager.get.db.SocialRelationLevels.GetByRelation_Type(max_relationship);
                this.relation_level = this.currentLevel.relation_type;
            }

            if (prevRelation != this.relation_level)
            {
                // Compares enum values, so rising or falling follows the declaration order of
                // SocialRelationLevel.
                bool increasingRelation = prevRelation < this.relation_level;
                // Points move to an edge of the new band: its minimum when rising and its maximum
                // when falling, so a promotion starts at the bottom of the band and a demotion at
                // the top.
                List<SocialRelationLevels> levels = DataManager.get.db.SocialRelationLevels.Fill();
                int index = levels.FindIndex(0, levels.Count, (SocialRelationLevels o) => {
                    return o.relation_type == this.relation_level;
                });

                if (increasingRelation)
                {
                    relation_points = levels[index].relation_points_min;
                }
                else
                {
                    relation_points = levels[index].relation_points_max;
                }

                // Called after the points are reset, so listeners see the new level together with
                // its edge points.
                DataManager.get.relations.SocialRelationLevelChanged(id, prevRelation, relation_level);

                if (increasingRelation)
                {
                    // Icons refresh only on a rise, and only for a story NPC in the current scene.
                    StoryNPCController storyNPCController = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(this.id);
                    if (storyNPCController != null && storyNPCController.IsInscene(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene))
                    {
                        storyNPCController.ShowNPCIcons();
                    }
                }

                // Logged after the change, with the new level.
                AnalyticsTracker.TrackEvent(AnalyticsCategoty.NPC, "FriendshipLevel", this.id.ToString(), (int)this.relation_level);
                return true;
            }
            else if (activateHSNextDay)
            {
                // Reached when the level did not change and activateHSNextDay was passed; the
                // requested level is handed on for the delayed heart scene.
                DataManager.get.relations.DelayHeartSceneActiation(id, newLevel);
            }
            return false;
        }

        /// <summary>
        /// Resets the relationship. It requests Unknown through ModifyRelationLevel, so a
        /// min_relationship above Unknown keeps the character at that minimum instead. It then
        /// clears any pending level and deletes the character's heart-scene row if one exists.
        /// </summary>
        public void EraseMemory()
        {
            this.ModifyRelationLevel(SocialRelationLevel.Unknown);
            this.next_relation_level = SocialRelationLevel.Unknown;

            YoutuberHeartScene heartScene = DataManager.get.db.YoutuberHeartScene.GetByYoutuber(id);
            if (heartScene != null)
            {
                DataManager.get.db.YoutuberHeartScene.Delete(heartScene);
            }
        }

        /// <summary>
        /// Applies a pending level stored in next_relation_level, where Unknown means nothing is
        /// pending. Unlike ModifyRelationLevel, it neither clamps to min or max nor moves points,
        /// and it reports through ReallyChangedRelation rather than SocialRelationLevelChanged.
        /// </summary>
        public void CommitNewRelationLevel()
        {
            if (this.next_relation_level == SocialRelationLevel.Unknown)
            {
                return;
            }

            SocialRelationLevel prevRelation = this.relation_level;

            // The pending slot is cleared right after it is used, so a second call returns early.
            this.relation_level = this.next_relation_level;
            this.next_relation_level = SocialRelationLevel.Unknown;
            LoadRelationLevel();
            DataManager.get.relations.ReallyChangedRelation(this.id, prevRelation, this.relation_level);
        }

        /// <summary>
        /// Undoes CommitNewRelationLevel. The committed level goes back into next_relation_level
        /// and relation_level returns to previousRelationLevel, which the caller must supply
        /// because it is not stored here. Example: Boyfriend committed over Acquaintance, then
        /// RevertNewRelationLevel(Acquaintance) leaves Acquaintance current and Boyfriend pending
        /// again.
        /// </summary>
        public void RevertNewRelationLevel(SocialRelationLevel previousRelationLevel)
        {
            this.next_relation_level = this.relation_level;
            this.relation_level = previousRelationLevel;
            LoadRelationLevel();
        }

        /// <summary>
        /// Applies one interaction. No points are awarded while a next level is pending, and gifts
        /// never award points here. On the birthday, or with force_birthday, the points are scaled
        /// by birthday_multiplier. Every available interaction is counted and broadcast, whether or
        /// not points were given.
        /// </summary>
        public void ApplySocialInteraction(SocialInteraction interaction, bool force_birthday = false)
        {
            // A pending level of Hater, or one below the current level, is dropped, so only a
            // higher level can stay pending.
            if (this.next_relation_level == SocialRelationLevel.Hater || this.next_relation_level < this.relation_level)
            {
                this.next_relation_level = SocialRelationLevel.Unknown;
            }

            if (this.currentLevel == null)
            {
                this.LoadRelationLevel();
            }

            // With an Unknown relationship only Talk and GiveFood go through; any other
            // interaction is neither counted nor sent.
            if (this.relation_level == SocialRelationLevel.Unknown && interaction != SocialInteraction.Talk && interaction != SocialInteraction.GiveFood)
            {
                return;
            }

            // Unavailable interactions are dropped silently; CanInteract returns which cap blocked
            // them.
            if (CanInteract(interaction) == InteractionAvailability.Available)
            {
                SocialInteractions i = DataManager.get.db.SocialInteractions.GetByID(interaction);
                if (this.next_relation_level == SocialRelationLevel.Unknown && interaction != SocialInteraction.GiftAction)
                {
                    if (this.IsBirthDay() || force_birthday)
                    {
                        // The int cast truncates the product toward zero. Example: 10 points,
                        // birthday_multiplier 2 and a badge multiplier of 1.5 give 30; on another
                        // day the same values give 15.
                        this.IncrementRelation((int)(i.points * i.birthday_multiplier * DataManager.get.db.Badges.GetRelationIncreaseMultiplier()), true);
                    }
                    else
                    {
                        this.IncrementRelation((int)(i.points * DataManager.get.db.Badges.GetRelationIncreaseMultiplier()), true);
                    }
                }
                // Interactions are counted only here, so the daily and weekly caps in CanInteract
                // include this one from the next call onwards.
                DataManager.get.db.YoutuberSocialInteractions.AddInteraction(this.id, interaction);
                DataManager.get.relations.SendSocialInteractionEvent(id, interaction);
            }
        }

        /// <summary>
        /// True when the clamped percent is exactly 1, for example when points sit at or above the
        /// band maximum. It may first move the level through GetSocialRelationLevel.
        /// </summary>
        public bool IsRelationFixedForMission()
        {
            return GetRelationPercent() == 1;
        }

        /// <summary>
        /// A negative daily_repetitions or weekly_repetitions means no cap. The day cap is checked
        /// first. Example: daily 1 and weekly 3, with one use today and two this week, gives
        /// DayComplete; with none today and three this week, it gives WeekComplete.
        /// </summary>
        public InteractionAvailability CanInteract(SocialInteraction interaction)
        {
            // When the table's UnlimitedGifts flag is set, gifts skip both caps.
            if (interaction == SocialInteraction.GiftAction && DataManager.get != null && DataManager.get.db.Youtuber.UnlimitedGifts)
            {
                return InteractionAvailability.Available;
            }

            SocialInteractions socialInteraction = DataManager.get.db.SocialInteractions.GetByID(interaction);
            if (socialInteraction.daily_repetitions < 0 || DataManager.get.db.YoutuberSocialInteractions.GetNumInteractionsToday(this.id, interaction) < socialInteraction.daily_repetitions)
            {
                if (socialInteraction.weekly_repetitions < 0 || DataManager.get.db.YoutuberSocialInteractions.GetNumInteractionsWeek(this.id, interaction) < socialInteraction.weekly_repetitions)
                {
                    return InteractionAvailability.Available;
                }
                else {
                    return InteractionAvailability.WeekComplete;
                }
            }
            return InteractionAvailability.DayComplete;
        }

        /// <summary>
        /// Day-end step. If the character is below max_relationship and had no interactions at all
        /// today, it receives the Ignore interaction's points without a notification, subject to
        /// IncrementRelation's Hater and Unknown rules. Weekly counts reset when dayOfWeek is
        /// Monday.
        /// </summary>
        public void ProcessDaily(int day, EDayOfWeek dayOfWeek)
        {
            if (this.max_relationship != this.relation_level && DataManager.get.db.YoutuberSocialInteractions.GetNumInteractionsToday(this.id) == 0)
            {
                this.IncrementRelation(DataManager.get.db.SocialInteractions.GetByID(SocialInteraction.Ignore).points, false);
            }
            // Must come after the ignore check above, because it clears the count that check
            // reads.
            DataManager.get.db.YoutuberSocialInteractions.ResetInteractionsToday(this.id);

            if (dayOfWeek == EDayOfWeek.Monday)
            {
                DataManager.get.db.YoutuberSocialInteractions.ResetInteractionsWeek(this.id);
            }
        }

        /// <summary>
        /// Matches when the game's DayOfSeason equals birthday_day minus one and the season also
        /// matches. For example, birthday_day 5 in Winter matches DayOfSeason 4 of Winter. Both
        /// values come from the saved YoutuberData row, not the initial_ columns.
        /// </summary>
        public bool IsBirthDay()
        {
            GameDateTime currentTime = ManagerSingleton<TimeManager>.get.Time;

            if (currentTime.DayOfSeason == (this.birthday_day - 1) && currentTime.Season == this.birthday_season)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
