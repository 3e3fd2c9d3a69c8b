/*
 * Defines one skill-tree entry loaded from tab-separated text and tracks its purchase state
 * against the player's progress. ParseData fills the fields through a translator array that maps
 * field slots to column positions; FormatData and GetColumnNames write them back in the same
 * order. Setup must run before State or Unlock is used, since it stores the progress manager that
 * both rely on. After Setup, every skill unlock makes each entry recompute its state and fire
 * onStateChange when the state differs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
public enum TreeTalentState{
		Locked, Reachable, Buyable, Unlocked
}

namespace DB {
[Serializable]
public class Skills : DAOData {
		[SerializeField]
		private SkillId _id;
		[SerializeField]
		private string _skill_name;
		[SerializeField]
		private string _skill_description;
		[SerializeField]
		private SkillBranch _branch;
		[SerializeField]
		private int _tier;
		[SerializeField]
		private int _price;

		/// <summary>
		/// Static and therefore shared by all entries; each Setup call reassigns it.
		/// </summary>
		private static ProgressManager progressMan;
		public SkillId id {
			get{ return _id; }
		}
		public string skill_name {
			get{ return _skill_name; }
		}
		public string skill_description {
			get{ return _skill_description; }
		}
		public SkillBranch branch {
			get{ return _branch; }
		}
		public int tier {
			get{ return _tier; }
		}
		public int price {
			get{ return _price; }
		}
		public Skills ()
		{
		}
		public Skills (Skills o)
		{
			_id = o.id;
			_skill_name = o.skill_name;
			_skill_description = o.skill_description;
			_branch = o.branch;
			_tier = o.tier;
			_price = o.price;
		}
		/// <summary>
		/// Slot order is id, skill_name, skill_description, branch, tier, price. A slot holding -1
		/// leaves that field at its current value. A line with fewer columns than numberOfFields is
		/// rejected and leaves the object unchanged.
		/// </summary>
		public override bool ParseData (string tsv, int[] traductor, int numberOfFields)
		{
			string[] s = tsv.Split ('\t');

			if (s.Length < numberOfFields) {
				Debug.Log ("<color=yellow>Wrong parse data Skills "+s.Length+" "+numberOfFields+"</color>");
				return false;
			}
			int i = 0;
			if ( traductor[i] >= 0){
				_id = parseenum<SkillId> (s[traductor[i]]);
			}
			i++;
			if ( traductor[i] >= 0){
				_skill_name = parsestring (s[traductor[i]]);
			}
			i++;
			if ( traductor[i] >= 0){
				_skill_description = parsestring (s[traductor[i]]);
			}
			i++;
			if ( traductor[i] >= 0){
				_branch = parseenum<SkillBranch> (s[traductor[i]]);
			}
			i++;
			if ( traductor[i] >= 0){
				_tier = parseint (s[traductor[i]]);
			}
			i++;
			if ( traductor[i] >= 0){
				_price = parseint (s[traductor[i]]);
			}
			i++;
			return true;
		}
		public int AutoIncrement (int au)
		{
			return au;
		}

		/// <summary>
		/// Example: the header "id\ttier\tprice" yields slots [0,-1,-1,-1,1,2] and returns 3. Slots
		/// past the sixth stay -1.
		/// </summary>
		public override int FillTranslator (string campos, int[] translator)
		{
			List<string> columnNames = new List<string> (campos.Trim().Split ('\t'));
			int i = 0;
			for (i=0; i< translator.Length;i++) {
				translator[i] = -1;
			}
			i = 0;
			translator[i] = columnNames.IndexOf ("id");
			i++;
			translator[i] = columnNames.IndexOf ("skill_name");
			i++;
			translator[i] = columnNames.IndexOf ("skill_description");
			i++;
			translator[i] = columnNames.IndexOf ("branch");
			i++;
			translator[i] = columnNames.IndexOf ("tier");
			i++;
			translator[i] = columnNames.IndexOf ("price");
			i++;
			return columnNames.Count;
		}
		/// <summary>
		/// Newlines in text fields become the two characters \n so each record stays on one line;
		/// every field, the last included, is followed by a tab.
		/// </summary>
		public override string FormatData ()
		{
			StringBuilder s = new StringBuilder ();
			s.Append (_id);
			s.Append ('\t');
			if (_skill_name != null) {
				s.Append (_skill_name.Replace ("\n","\\n"));
			}
			s.Append ('\t');
			if (_skill_description != null) {
				s.Append (_skill_description.Replace ("\n","\\n"));
			}
			s.Append ('\t');
			s.Append (_branch);
			s.Append ('\t');
			s.Append (_tier);
			s.Append ('\t');
			s.Append (_price);
			s.Append ('\t');
			return s.ToString ();
		}
		public override string GetColumnNames ()
		{
			StringBuilder s = new StringBuilder ();
			s.Append ("id");		s.Append ('\t');
			s.Append ("skill_name");		s.Append ('\t');
			s.Append ("skill_description");		s.Append ('\t');
			s.Append ("branch");		s.Append ('\t');
			s.Append ("tier");		s.Append ('\t');
			s.Append ("price");		s.Append ('\t');
			return s.ToString ();
		}

		public TreeTalentState State {
			get; private set;
		}

		public event Action onStateChange;
		private void RaiseOnStateChange() {
			onStateChange?.Invoke();
		}

		/// <summary>
		/// State is computed once here without raising onStateChange; later changes arrive through
		/// the onUnlockSkill subscription.
		/// </summary>
		public void Setup() {
			progressMan = ManagerSingleton<DataManager>.get.progress;
			SetState ();
			progressMan.onUnlockSkill += UpdateState;
		}

		/// <summary>
		/// Removes the handler that Setup added; calling Setup twice without this in between
		/// subscribes the entry twice.
		/// </summary>
		public void Unsetup() {
			progressMan.onUnlockSkill -= UpdateState;
		}
		public bool Unlock() {
			return progressMan.UnlockSkill(id);
		}
		/// <summary>
		/// Checks run from Locked upward: an unreachable skill stays Locked even if unlocked. A
		/// reachable one becomes Unlocked, else Buyable when points suffice, else remains
		/// Reachable.
		/// </summary>
		void SetState() {
			State = TreeTalentState.Locked;
			if (progressMan.CanReachSkill(this)) {
				State = TreeTalentState.Reachable;
				if(progressMan.IsUnlockedSkill(id)) {
					State = TreeTalentState.Unlocked;
				} else if(progressMan.HasEnoughtSkillPoints(this)) {
					State = TreeTalentState.Buyable;
				}
			}
	}
		TreeTalentState prevState;
		/// <summary>
		/// The id of the unlocked skill is not used; any unlock can change reachability or points,
		/// so every entry re-evaluates itself.
		/// </summary>
		private void UpdateState(SkillId id) {
			prevState = State;
			SetState();
			if(prevState != State)
				RaiseOnStateChange();
	}
}
}
