/*
 * Shows the money reward of an order and hides itself when the mission is not an OrderLogic. The
 * same component serves both the base reward and the bonus reward; UpdateBonusReward writes the
 * bonus into the same money text and reports whether it is shown.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UINetworkOrdersReward : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _textMoney;

		public void UpdateReward(MissionLogic logic)
		{
			if (logic != null && logic is OrderLogic orderLogic)
			{
				UpdateMoney(orderLogic);
				this.gameObject.SetActive(true);
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}

		private void Awake()
		{
		}

		private void UpdateMoney(OrderLogic logic)
		{
			if (logic != null)
			{
				// Negative rewards display as zero, so -50 shows as 0.
				float money = Mathf.Clamp(logic.MoneyReward, 0, float.MaxValue);
				_textMoney.text = LocaleManager.formatMoney(money, 0);
			}
			else
			{
				_textMoney.text = LocaleManager.formatMoney(0, 0);
			}
		}

		/// <summary>
		/// Returns true only for an OrderLogic with a positive bonus, so the caller can show or
		/// hide the surrounding bonus box.
		/// </summary>
		public bool UpdateBonusReward(MissionLogic logic)
		{
			if (logic != null && logic is OrderLogic orderLogic)
			{
				if (orderLogic.GetBonusMoneyReward() > 0)
				{
					float bonusMoney = Mathf.Clamp(orderLogic.GetBonusMoneyReward(), 0, float.MaxValue);
					_textMoney.text = LocaleManager.formatMoney(bonusMoney, 0);
					this.gameObject.SetActive(true);
					return true;
				}
				else
				{
					this.gameObject.SetActive(false);
					return false;
				}
			}
			else
			{
				this.gameObject.SetActive(false);
				return false;
			}
		}
	}
}
