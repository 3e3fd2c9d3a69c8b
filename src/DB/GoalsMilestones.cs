/*
 * Holds one milestone row: a GoalMilestone kind, an integer goal, optional item, reaction and
 * screenplay reward ids, and a trend name with a popularity, all read from and written to
 * tab-separated text. GetRewardInfo turns whichever reward is set into a title, description and
 * icon passed to a callback. HasReward tells whether any reward is set. ApplyTrendQuality applies
 * the trend part through TrendQuality.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;
namespace DB
{
	[Serializable]
	public class GoalsMilestones : DAOData
	{
		[SerializeField]
		private int _id;
		[SerializeField]
		private GoalMilestone _GoalMilestone;
		[SerializeField]
		private int _goal;
		[SerializeField]
		private string _id_item_reward;
		[SerializeField]
		private string _id_reaction_reward;
		[SerializeField]
		private string _id_screenplay_reward;
		[SerializeField]
		private TrendName _trend_name;
		[SerializeField]
		private TrendPopularity _trend_popularity;

		public int id
		{
			get { return _id; }
		}
		public GoalMilestone GoalMilestone
		{
			get { return _GoalMilestone; }
		}
		public int goal
		{
			get { return _goal; }
		}
		public string id_item_reward
		{
			get { return _id_item_reward; }
		}
		public string id_reaction_reward
		{
			get { return _id_reaction_reward; }
		}
		public string id_screenplay_reward
		{
			get { return _id_screenplay_reward; }
		}
		public TrendName trend_name
		{
			get { return _trend_name; }
		}
		public TrendPopularity trend_popularity
		{
			get { return _trend_popularity; }
		}

		//dummycontructor
		public GoalsMilestones()
		{
		}
		
		//copy contructor
		public GoalsMilestones(GoalsMilestones o)
		{
			_id = o.id;
			_GoalMilestone = o.GoalMilestone;
			_goal = o.goal;
			_id_item_reward = o.id_item_reward;
			_id_reaction_reward = o.id_reaction_reward;
			_id_screenplay_reward = o.id_screenplay_reward;
			_trend_name = o.trend_name;
			_trend_popularity = o.trend_popularity;
		}

		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] campos = tsv.Split('\t');
			if (campos.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data GoalsMilestones " +
								   campos.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
				return false;
			}

			int cont=0;
			// Slots 0 to 7 of traductor follow the lookup order in FillTranslator, and a -1 slot
			// leaves the field at its default value.
			if (traductor[cont] >= 0)
				_id = parseint(campos[traductor[cont]]); 
			cont++;
			if (traductor[cont] >= 0)
				_GoalMilestone = this.parseenum<GoalMilestone>(campos[traductor[cont]]);
			cont++;
			if (traductor[cont] >= 0)
				_goal = parseint(campos[traductor[cont]]); 
			cont++;
			if (traductor[cont] >= 0)
				_id_item_reward = parsestring(campos[traductor[cont]]); 
			cont++;
			if (traductor[cont] >= 0)
				_id_reaction_reward = parsestring(campos[traductor[cont]]); 
			cont++;
			if (traductor[cont] >= 0)
				_id_screenplay_reward = parsestring(campos[traductor[cont]]); 
			cont++;
			if (traductor[cont] >= 0)
				_trend_name = this.parseenum<TrendName>(campos[traductor[cont]]);
			cont++;
			if (traductor[cont] >= 0)
				_trend_popularity = this.parseenum<TrendPopularity>(campos[traductor[cont]]);
			cont++;
			
			return true;
		}
		
		/// <summary>
		/// Example: with au at 5, an id of 0 becomes 6 and 6 is returned; an id of 9 returns 10; an
		/// id of 3 leaves both values unchanged.
		/// </summary>
		public int AutoIncrement(int au)
		{
			if (_id == 0)
				_id = ++au;
			else if (_id >= au)
				au = _id + 1;

			return au;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			List<string> fields = new List<string>(campos.Trim().Split('\t'));
			
			for (int cont = 0; cont < translator.Length; cont++)
				translator[cont] = -1;
			
			int cont2 = 0;
			// The order of these lookups fixes the slot numbers ParseData reads, so the two
			// methods must change together.
			translator[cont2] = fields.IndexOf("id");cont2++;
			translator[cont2] = fields.IndexOf("GoalMilestone");cont2++;
			translator[cont2] = fields.IndexOf("goal");cont2++;
			translator[cont2] = fields.IndexOf("id_item_reward");cont2++;
			translator[cont2] = fields.IndexOf("id_reaction_reward");cont2++;
			translator[cont2] = fields.IndexOf("id_screenplay_reward");cont2++;
			translator[cont2] = fields.IndexOf("trend_name");cont2++;
			translator[cont2] = fields.IndexOf("trend_popularity");cont2++;
			
			return fields.Count;
		}

		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append(_id);
			sb.Append('\t');
			// Enums are appended through ToString, so they are written by name.
			sb.Append(_GoalMilestone);
			sb.Append('\t');
			sb.Append(_goal);
			sb.Append('\t');
			if (_id_item_reward != null)
				sb.Append(_id_item_reward.Replace("\n", "\\n"));
			sb.Append('\t');
			if (_id_reaction_reward != null)
				sb.Append(_id_reaction_reward.Replace("\n", "\\n"));
			sb.Append('\t');
			if (_id_screenplay_reward != null)
				sb.Append(_id_screenplay_reward.Replace("\n", "\\n"));
			sb.Append('\t');
			sb.Append(_trend_name);
			sb.Append('\t');
			sb.Append(_trend_popularity);
			sb.Append('\t');
			
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append("id");
			sb.Append('\t');
			sb.Append("GoalMilestone");
			sb.Append('\t');
			sb.Append("goal");
			sb.Append('\t');
			sb.Append("id_item_reward");
			sb.Append('\t');
			sb.Append("id_reaction_reward");
			sb.Append('\t');
			sb.Append("id_screenplay_reward");
			sb.Append('\t');
			sb.Append("trend_name");
			sb.Append('\t');
			sb.Append("trend_popularity");
			sb.Append('\t');
			
			return sb.ToString();
		}

		/// <summary>
		/// Checks the reward kinds in a fixed order (item, reaction, screenplay, then trend) and
		/// reports only the first one set. A failed load reports ("", "", null), while no reward at
		/// all reports a null title.
		/// </summary>
		public void GetRewardInfo(Action<string, string, Sprite> onLoad)
		{
			if (id_item_reward != null && id_item_reward != "")
            {
                // For items, onLoad is called from LoadItemPrefab's callback, so when it runs
                // depends on that method.
                Inventory.LoadItemPrefab(id_item_reward, reward => {
                    if (reward)
                    {
                        onLoad(reward.id.Locale, reward.id.LocaleDesc, reward.icon);
                    }
                    else
                    {
                        onLoad("", "", null);
                    }
                });
            }
            else if (id_reaction_reward != null && id_reaction_reward != "")
            {
                // Resources.Load returns null for a missing asset, which leads to the empty-result
                // branch.
                Reaction reward = Resources.Load<Reaction>("Reactions/" + id_reaction_reward);
                if (reward)
                {
                    onLoad(reward.reactionName.locale, "", reward.icon);
                }
                else
                {
                    onLoad("", "", null);
                }
            }
            else if (id_screenplay_reward != null && id_screenplay_reward != "")
            {
                Screenplay reward = Resources.Load<Screenplay>("Screenplays/" + id_screenplay_reward);
                if (reward)
                {
                    onLoad(reward.screenplayName.locale, "", reward.icon);
                }
                else
                {
                    onLoad("", "", null);
                }
            }
			else if (trend_name != TrendName.None)
            {
                // A trend reward has no asset, so the title and description come from fixed locale
                // keys and the icon is null.
                onLoad(LocaleManager.getLiteral("_ui_daily_summary_trend_title"), 
                    LocaleManager.getLiteral("_ui_daily_summary_trend_desc"), null);
            }
            else
            {
                onLoad(null, "", null);
            }
		}
		

		/// <summary>
		/// True exactly when GetRewardInfo would take any branch but its last; null and empty ids
		/// both count as absent.
		/// </summary>
		public bool HasReward()
		{
			return !(
				(id_item_reward == null || id_item_reward == "") &&
				(id_reaction_reward == null || id_reaction_reward == "") &&
				(id_screenplay_reward == null || id_screenplay_reward == "") &&
				(trend_name == TrendName.None)
			);
		}

		public void ApplyTrendQuality()
		{
			if (trend_name == TrendName.None)
				return;

            // Example: a popularity whose underlying value is 3 gives quality level 2.
            int qualityLevel = ((int)trend_popularity) - 1;
            TrendQuality quality = new TrendQuality()
            {
                trend = trend_name,
                qualityLevel = qualityLevel,
                startTime = TrendQuality.StartQualityChange.Now,
                duration = -1,
                post = null
            };

            quality.ApplyQuality();
		}
	}
}
