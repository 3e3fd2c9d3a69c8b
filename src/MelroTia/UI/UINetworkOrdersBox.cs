/*
 * Represents one order entry in the orders lists. Initialize stores the mission, shows its title
 * without tags and turns on the tracking icon if a tracking record exists. UI selection, keyboard
 * enter, exit and click are passed on to the callbacks from Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UINetworkOrdersBox : MonoBehaviour, IEqualityComparer<UINetworkOrdersBox>, IComparable<UINetworkOrdersBox>, ISelectHandler
	{
		[SerializeField] private TextMeshProUGUI _textGoal;
		[SerializeField] private Image _imageQuestIcon;
		[SerializeField] private GameObject _goIconTracking;

		[SerializeField] private UIButtonBase _uIbuttonBase;

		private Action<UINetworkOrdersBox> _onSelect;
		private Action<UINetworkOrdersBox> onClick_keyboard = null;
		private Action<bool> select_keyboard = null;

		public MissionLogic Logic { get; private set; }

		private bool _selected;

		public bool Selected => _selected;

		/// <summary>
		/// Orders by missionType ascending, then puts the box with the higher completed value
		/// first; a null other sorts before this box.
		/// </summary>
		public int CompareTo(UINetworkOrdersBox other)
		{
			if (other == null) {
				return 1;
			}
			int typeOrder = this.Logic.missionType.CompareTo(other.Logic.missionType);
			if (typeOrder != 0) {
				return typeOrder;
			}
			return other.Logic.completed.CompareTo(this.Logic.completed);
		}

		/// <summary>
		/// Compares the same two fields as CompareTo, so different boxes with equal type and
		/// completed value count as equal.
		/// </summary>
		public bool Equals(UINetworkOrdersBox x, UINetworkOrdersBox y)
		{
			if (x == y) {
				return true;
			}
			if (x == null || y == null) {
				return false;
			}
			return x.Logic.missionType == y.Logic.missionType && x.Logic.completed == y.Logic.completed;
		}

		public int GetHashCode(UINetworkOrdersBox obj)
		{
			return obj.GetHashCode();
		}

		/// <summary>
		/// Must run before the keyboard handlers, because OnExit_keyboard and OnSelect_keyboard
		/// call select_keyboard without a null check.
		/// </summary>
		public void Initialize(MissionLogic logic, Action<UINetworkOrdersBox> onSelect, Action<UINetworkOrdersBox> onClick_keyboard, Action<bool> select_keyboard)
		{
			Logic = logic;
			_onSelect = onSelect;
			_textGoal.text = LocaleManager.StripTags(Logic.GetTitle());

			_goIconTracking.SetActive(ManagerSingleton<DataManager>.get.db.UITracking.GetByUi_Item_Id(Logic.name) != null);

			this.onClick_keyboard = onClick_keyboard;
			this.select_keyboard = select_keyboard;
		}

		/// <summary>
		/// Nothing here sets these back, so a box marked as accepted stays non-interactable.
		/// </summary>
		public void MissionSelected()
		{
			_selected = true;
			_goIconTracking.SetActive(true);
			_uIbuttonBase.interactable = false;
		}

		public void OnSelect(BaseEventData eventData)
		{
			_onSelect?.Invoke(this);
		}

		public void OnExit_keyboard()
		{
			select_keyboard.Invoke(false);
		}

		/// <summary>
		/// Shows the info panel before routing through OnSelect, so the panel is visible when the
		/// description is filled.
		/// </summary>
		public void OnSelect_keyboard()
		{
			select_keyboard.Invoke(true);
			OnSelect(null);
		}

		public void OnClick_keyboard()
		{
			onClick_keyboard?.Invoke(this);
		}

		/// <summary>
		/// Deletes the tracking record and hides the icon, but only when a record exists for this
		/// mission.
		/// </summary>
		private void DeactiveTracking()
		{
			DB.UITracking tracking = ManagerSingleton<DataManager>.get.db.UITracking.GetByUi_Item_Id(Logic.name);
			if (tracking != null)
			{
				ManagerSingleton<DataManager>.get.db.UITracking.Delete(tracking);
				_goIconTracking.SetActive(false);
			}
		}
	}
}
