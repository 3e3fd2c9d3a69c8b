/*
 * Builds and drives the network orders screen. On enable it creates one box per daily order under
 * the available list and one per opened order mission under the accepted list, and wires each
 * box's callbacks back into this screen. Selecting a box fills the info panel with the order's
 * text, applicant, goal, deadline, trends and rewards. Accepting moves the box to the accepted
 * list, registers the mission with MissionManager and removes the daily-order record. The box
 * lists, the selected box and the availability flag are shared by these steps, and disabling the
 * screen destroys every box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UINetworkOrders : UIScreen
	{		
		[SerializeField] private UINetworkOrdersBox _prefabBox;
		[SerializeField] private Transform _availableOrderListTransform;
		[SerializeField] private Transform _acceptedOrderListTransform;

		[SerializeField] private TextMeshProUGUI _titleInfo;
		[SerializeField] private TextMeshProUGUI _textInfo;
		[SerializeField] private Image _applicantIcon;
		[SerializeField] private Slider timeSlider;
		[SerializeField] private TextMeshProUGUI m_questObjectiveProgress;
		[SerializeField] private TextMeshProUGUI daysleftText;
		[SerializeField] private UICommonShortcuts _shortcuts;

		[SerializeField] private GameObject _ordersInfoPanel;
		[SerializeField] private GameObject _noMoreOrders;

		[SerializeField] private UINetworkOrdersReward _orderReward;

		[SerializeField] private UICommonTrendingPanel _trendsPanel;
		[SerializeField] private TextMeshProUGUI _textTrendInfo;

		[SerializeField] private GameObject _acceptedOrdersTitle;

		[SerializeField] private GameObject _bonusBox;
		[SerializeField] private UINetworkOrdersReward _orderBonusReward;

		/// <summary>
		/// Available boxes in index order; UpdateSortedInstances copies this order onto the
		/// hierarchy, and SelectBox focuses index 0.
		/// </summary>
		private readonly SortedList<UINetworkOrdersBox> _instances = new SortedList<UINetworkOrdersBox>();
		/// <summary>
		/// Accepted boxes are kept in a plain list and never reordered.
		/// </summary>
		private readonly List<UINetworkOrdersBox> _acceptedInstances = new List<UINetworkOrdersBox>();
		/// <summary>
		/// Last box reported through OnSelectOrder, or null; the controller accept shortcut acts on
		/// it.
		/// </summary>
		private UINetworkOrdersBox selected = null;

		protected override void OnEnable()
		{
			base.OnEnable();
			// Initialize orders list
			InitializeOrders();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Clear instances
			ClearInstances();
		}

		/// <summary>
		/// Makes each box's sibling index equal its list index, so list entry 0 is drawn first
		/// under its parent.
		/// </summary>
		private static void UpdateSortedInstances(SortedList<UINetworkOrdersBox> list)
		{
			for (int i = 0; i < list.Count; ++i) {
				list[i].GetComponent<RectTransform>().SetSiblingIndex(i);
			}
		}

		private void ClearInstances()
		{
			foreach (var instance in _instances) {
				// Unity objects that were already destroyed compare equal to null, so only live
				// boxes are destroyed.
				if (instance.gameObject != null) {
					Destroy(instance.gameObject);
				}
			}

			_instances.Clear();

			foreach (var instance in _acceptedInstances) {
				if (instance != null) {
					Destroy(instance.gameObject);
				}
			}

			_acceptedInstances.Clear();
		}
		
		/// <summary>
		/// True while daily orders remain; UpdateShortcuts only adds the accept shortcut when it is
		/// set, and UpdateScrollViewContent clears it once the daily list is empty.
		/// </summary>
		private bool _availableOrders = false;

		private void InitializeOrders()
		{
			_textTrendInfo.text = "";
			// Clears old boxes first so that enabling the screen again does not add duplicate
			// entries.
			ClearInstances();

			List<MissionLogic> dailyOrders = ManagerSingleton<MissionManager>.get.NewDailyOrders;
			List<MissionLogic> acceptedOrders = ManagerSingleton<MissionManager>.get.GetOpenedMissions(MissionType.Order);
			_availableOrders = (dailyOrders.Count > 0);
			if (dailyOrders.Count > 0) {
				_availableOrders = true;
				foreach (MissionLogic missionLogic in dailyOrders) {
					UINetworkOrdersBox uinetworkOrdersBox = Instantiate<UINetworkOrdersBox>(_prefabBox, _availableOrderListTransform);
					// Selection goes to OnSelectOrder, a keyboard click accepts the order, and
					// keyboard enter and exit toggle the info panel.
					uinetworkOrdersBox.Initialize(missionLogic, new Action<UINetworkOrdersBox>(OnSelectOrder), new Action<UINetworkOrdersBox>(AcceptOrder), new Action<bool>(Select_keyboard));
					_instances.Add(uinetworkOrdersBox);
				}

				_noMoreOrders.SetActive(false);
				_ordersInfoPanel.SetActive(true);
			} else {
				_availableOrders = false;
				_noMoreOrders.SetActive(true);
				_ordersInfoPanel.SetActive(false);
			}

			if (acceptedOrders.Count <= 0) {
				_acceptedOrdersTitle.SetActive(false);
			} else {
				_acceptedOrdersTitle.SetActive(true);
				foreach (MissionLogic acceptedOrder in acceptedOrders) {
					UINetworkOrdersBox acceptedOrderBox = Instantiate<UINetworkOrdersBox>(_prefabBox, _acceptedOrderListTransform);
					acceptedOrderBox.Initialize(acceptedOrder, new Action<UINetworkOrdersBox>(OnSelectOrder), new Action<UINetworkOrdersBox>(AcceptOrder), new Action<bool>(Select_keyboard));
					// Marks accepted boxes as selected and non-interactable; OnSelectOrder then
					// shows an empty description for them.
					acceptedOrderBox.MissionSelected();
					_acceptedInstances.Add(acceptedOrderBox);
				}
			}

			// Focuses the first available box, or clears the description and focus when there is
			// none.
			SelectBox(0);

			// Without an active controller the info panel stays hidden until Select_keyboard(true)
			// shows it for a box.
			if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive) {
				_ordersInfoPanel.SetActive(false);
			}
		}

		/// <summary>
		/// Callers must pass an index below _instances.Count; the list is re-sorted before the box
		/// at that index is focused.
		/// </summary>
		private void SelectBox(int index)
		{
			if (_instances.Count <= 0) {
				OnSelectOrder(null);
				SetFirstSelected(null);
				return;
			}

			UpdateSortedInstances(_instances);
			SetFirstSelected(_instances[index].gameObject);
		}
		
		private void OnSelectOrder(UINetworkOrdersBox box)
		{
			selected = box;

			// Accepted boxes report Selected as true, so they get the same cleared panel as a null
			// box.
			if (box != null && !box.Selected)
			{
				UpdateDescription(box);
			}
			else
			{
				UpdateDescription(null);
			}				

			if (selected == null)
			{
				_shortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
			}
		}

		private void UpdateDescription(UINetworkOrdersBox box)
		{
			if (box != null)
			{
				_trendsPanel.ClearTrends();

				_ordersInfoPanel.SetActive(true);
				_textInfo.gameObject.SetActive(true);
				_textInfo.text = box.Logic.GetDescription();

				_titleInfo.gameObject.SetActive(true);
				_titleInfo.text = box.Logic.GetTitle();

				_textTrendInfo.text = "";

				if (box.Logic is OrderLogic orderLogic)
				{
					if (orderLogic.IsNDA)
					{
						_textInfo.text += " " +  LocaleManager.getLiteral("_quest_promo_nda");
					}

					StoryNPCController storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(orderLogic.Applicant);
					TalentNPCController talentNPC = ManagerSingleton<NPCManager>.get.GetTalentNPCByID(orderLogic.Applicant, false);
					// The icon is shown when either NPC lookup succeeds, and the story NPC's icon
					// is used when both are found.
					_applicantIcon.enabled = (storyNPC != null || talentNPC != null);
					if (storyNPC != null || talentNPC != null)
					{
						_applicantIcon.sprite = ((storyNPC != null) ? storyNPC.npcIcon : talentNPC.npcIcon);
					}
						
					// A goal of 1 or less leaves the progress text empty.
					if (orderLogic.GetGoal() > 1)
					{
						m_questObjectiveProgress.text = LocaleManager.formatNumber((long)orderLogic.GetGoal());
					}
					else
					{
						m_questObjectiveProgress.text = "";
					}

					if (orderLogic.CompletionTime > 0f)
					{
						float iteratorCompletionTime = orderLogic.CompletionTime;
						// Fraction of a day at which the day ends, used as the latest time of day
						// a deadline can show.
						float iteratorCompletionFraction =
							(float)ManagerSingleton<TimeManager>.get.HourDayEnds /
							ManagerSingleton<TimeManager>.get.HoursPerDay;

						float frac = iteratorCompletionTime - Mathf.Floor(iteratorCompletionTime);
						// A whole-number time counts as the end of the previous day. With
						// HourDayEnds 20 and HoursPerDay 24 (fraction 0.833), 3.0 becomes frac 1
						// and time 2.0, which the clamp below turns into 2.833.
						if (Mathf.Approximately(frac, 0f)) {
							frac = 1f;
							iteratorCompletionTime -= 1f;
						}   

						// Caps the time of day at the day's end: 3.9 becomes 3.833 with the
						// numbers above, while 3.5 stays as it is.
						if (frac > iteratorCompletionFraction) {
							iteratorCompletionTime = Mathf.Floor(iteratorCompletionTime) + iteratorCompletionFraction;
						}

						daysleftText.text = GameDateTime.TimeToHoursAndMinutes(iteratorCompletionTime);

						timeSlider.value = 1f;
						daysleftText.gameObject.SetActive(true);
						timeSlider.gameObject.SetActive(true);
					}
					else
					{
						daysleftText.gameObject.SetActive(false);
						timeSlider.gameObject.SetActive(false);
					}

					// The panel lists every required trend, but the text below describes only the
					// first one, adding its map spot name when it has one.
					_trendsPanel.AddTrends(orderLogic.TrendsRequired, false);
					if (orderLogic.TrendsRequired != null && orderLogic.TrendsRequired.Count > 0)
					{
						DB.TrendData trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(orderLogic.TrendsRequired[0]);
						if (trendData != null)
						{
							_textTrendInfo.text = LocaleManager.getLiteral(trendData.GetCategoryName());

							if (trendData.map_spot != EMapSpot.None)
							{
								DB.WorldMapSpot mapSpot = ManagerSingleton<DataManager>.get.db.WorldMapSpot.GetByID(trendData.map_spot);
								if (mapSpot != null)
								{
									_textTrendInfo.text += " / " + LocaleManager.getLiteral(mapSpot.locale_name);
								}
							}
						}
					}
				}

				_orderReward.UpdateReward(box.Logic);
				// The bonus box is shown only when UpdateBonusReward reports a positive bonus.
				_bonusBox.SetActive(_orderBonusReward.UpdateBonusReward(box.Logic));
			}
			else
			{
				_textTrendInfo.text = "";
				_textInfo.gameObject.SetActive(false);
				_titleInfo.gameObject.SetActive(false);
				_ordersInfoPanel.SetActive(false);
				_orderReward.UpdateReward(null);
				_bonusBox.SetActive(false);
			}
		}

		private void UpdateShortcuts()
		{
			_shortcuts.ClearAll();
			
			// Back is always registered, but its callback only cancels when no controller is
			// active.
			_shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", delegate
			{
				if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
				{
					OnDoCancelAction();
				}
			});

			// Without a controller the accept shortcut is not added; accepting then goes through
			// the box's keyboard click.
			if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
				return;
			
			if (_availableOrders)
			{
				_shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_shortcuts_accept", delegate
				{
					if (selected != null && selected.Logic != null)
					{
						AcceptOrder(selected);
					}
				});
			}
		}

		private void Select_keyboard(bool active)
		{
			_ordersInfoPanel.SetActive(active);
		}

		private void AcceptOrder(UINetworkOrdersBox box)
		{
			if (box != null && box.Logic != null)
			{
				// Accepting is capped: with MaxAppOrdersAmount 3 and 3 opened order missions, the
				// limit notification is shown and nothing changes.
				List<MissionLogic> openedMissions = ManagerSingleton<MissionManager>.get.GetOpenedMissions(MissionType.Order);
				if (openedMissions.Count < ManagerSingleton<MissionManager>.get.MaxAppOrdersAmount)
				{
					ManagerSingleton<MissionManager>.get.AddMission(box.Logic, true, box.Logic.missionState);
					box.MissionSelected();
					box.transform.parent = _acceptedOrderListTransform;
					// Deletes the stored daily-order rows whose mission state id matches, then
					// drops the mission and the box from the available lists by instance id.
					ManagerSingleton<DataManager>.get.db.DailyOrders.DeleteData((DB.DailyOrders dor) => dor.missionstate_id == box.Logic.missionState.id);
					ManagerSingleton<MissionManager>.get.NewDailyOrders.RemoveAll((MissionLogic x) => x.GetInstanceID() == box.Logic.GetInstanceID());
					_instances.RemoveAll((UINetworkOrdersBox x) => x.GetInstanceID() == box.GetInstanceID());
					_acceptedInstances.Add(box);
					// Focuses the first remaining available box, or clears the panel when none is
					// left.
					SelectBox(0);
					UpdateScrollViewContent();
				}
				else
				{
					ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
					{
						expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
						text = LocaleManager.getLiteral("_drone_alert_assignments_reach_limit"),
						notification_queue = NotificationQueueType.GameError,
						extra_data = ""
					});
				}
			}
		}

		/// <summary>
		/// Only switches indicators on: the no-more-orders marker when the daily list empties, and
		/// the accepted title when the first order is accepted.
		/// </summary>
		private void UpdateScrollViewContent()
		{
			List<MissionLogic> dailyOrders = ManagerSingleton<MissionManager>.get.NewDailyOrders;
			List<MissionLogic> acceptedOrders = ManagerSingleton<MissionManager>.get.GetOpenedMissions(MissionType.Order);

			if (dailyOrders.Count <= 0)
			{
				_noMoreOrders.SetActive(true);
				_availableOrders = false;
			}

			if (!_acceptedOrdersTitle.activeSelf && acceptedOrders.Count > 0)
			{
				_acceptedOrdersTitle.SetActive(true);
			}
		}

		/// <summary>
		/// Shortcuts are built once input starts being enabled for this screen.
		/// </summary>
		protected override void OnStartingInputEnabled()
		{
			UpdateShortcuts();
		}
	}
}
