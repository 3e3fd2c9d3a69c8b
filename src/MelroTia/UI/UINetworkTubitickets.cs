/*
 * Runs the tickets screen, which has a cosmetics tab and a badges tab and shows the current ticket
 * count. On enable it opens the cosmetics tab, refreshes the count, listens for top navigation tab
 * changes and adds a Back shortcut. On disable it stops listening, so repeated enables do not
 * stack handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
	public class UINetworkTubitickets : UIScreen
	{
		[SerializeField] private TextMeshProUGUI currentTubiTickets;

		[SerializeField] public UICommonShortcuts shortcuts;
		[SerializeField] private UICommonTopNavigation topNavigation;
		[SerializeField] private UITubiticketBadges badgeScreen;
		[SerializeField] private UITubiTicketsCosmetics cosmeticsScreen;

		protected override void OnEnable()
		{
			base.OnEnable();

			// Every enable opens the cosmetics tab before the navigation handler is attached.
			OnToggleMission(0);

			UpdateTubiTickets();

			topNavigation.selectedToggleChanged += OnToggleMission;

			// Back is added again on every enable, using the localized label.
			shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel,
				LocaleManager.getLiteral("_ui_shortcuts_back"), 
				OnDoCancelAction);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			topNavigation.selectedToggleChanged -= OnToggleMission;
		}

		public void UpdateTubiTickets()
		{
			currentTubiTickets.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.get.tubiTicketsManager.GetTubiTickets(), 0);
		}

		/// <summary>
		/// Tab 0 shows cosmetics and tab 1 shows badges; any other value changes nothing.
		/// </summary>
		private void OnToggleMission(int toggleValue)
		{
			if (toggleValue == 0)
			{
				cosmeticsScreen.InitCosmetics();
				badgeScreen.HideScreen();
			}
			else if (toggleValue == 1)
			{
				badgeScreen.InitBadges();
				cosmeticsScreen.HideScreen();
			}
		}
	}
}
