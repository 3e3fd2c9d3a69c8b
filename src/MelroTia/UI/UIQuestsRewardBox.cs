/*
 * Shows a reward amount in its text field, formatted with the locale manager's number formatting.
 */
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIQuestsRewardBox : MonoBehaviour
	{
		[SerializeField]
		private Image m_icon;

		[SerializeField]
		private TextMeshProUGUI m_amount;

        public void SetValue(int value)
        {
			m_amount.text = LocaleManager.formatNumber(value);
        }
	}
}
