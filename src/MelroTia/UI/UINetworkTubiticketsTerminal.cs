/*
 * Runs the terminal version of the tickets screen. On enable it refreshes the ticket count, adds a
 * Back shortcut and chooses between the available and blocked panels from a stored variable. It
 * then initializes the cosmetics view.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;

namespace MelroTia.UI
{
	public class UINetworkTubiticketsTerminal : UIScreen
	{
		[SerializeField] private TextMeshProUGUI currentTubiTickets;

		[SerializeField] public UICommonShortcuts shortcuts;

		[SerializeField] private GameObject availablePanel;
		[SerializeField] private GameObject blockedPanel;

		[SerializeField] private UITubiTicketsCosmetics cosmeticsScreen;

		protected override void OnEnable()
		{
			base.OnEnable();

			UpdateTubiTickets();

			shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel,
				LocaleManager.getLiteral("_ui_shortcuts_back"),
				OnDoCancelAction);

			CheckTubiticketsUnlocked();

			// Cosmetics are initialized even when the blocked panel is shown.
			cosmeticsScreen.InitCosmetics();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		public void UpdateTubiTickets()
		{
			currentTubiTickets.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.get.tubiTicketsManager.GetTubiTickets(), 0);
		}

		private void CheckTubiticketsUnlocked()
		{
			// A missing variable reads as 0, and only a stored value of 1 shows the available
			// panel; any other value shows the blocked panel.
			int lockedStatus = ManagerSingleton<DataManager>.get.db.Variable.GetVariable("challenges_working", 0);

			if (lockedStatus == 1)
			{
				availablePanel.SetActive(true);
				blockedPanel.SetActive(false);
			}
			else
			{
				availablePanel.SetActive(false);
				blockedPanel.SetActive(true);
			}
		}
	}
}
