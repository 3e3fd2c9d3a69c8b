/*
 * Draws the energy bar. The main slider animates toward the current energy, the extra slider sits
 * behind it when a pending cost is shown, and the bar's width grows with the player's maximum
 * energy. OnEnergyUpdated is the refresh entry point, run on enable and on energy events: it
 * updates the sliders, swaps in the exhausted sprite, and fires the show or hide trigger only when
 * the state changes. OnEnergyNotEnough shows a localized alert that a coroutine hides after two
 * seconds.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UICommonEnergy : MonoBehaviour
	{
		public Slider slider;
		public Slider extraSlider;
		public Animator noEnergyAnim;
		public LocaleTextReplacerBase alertText;
		public Image energyBarImage;
		public Sprite normalEnergyBar;
		public Sprite exaustedEnergyBar;
		public UICommonNumberUpdater energyUpdater;
		public float maxAnimDuration;
		public float MinWidth = 283f;
		public float MaxWidth = 566f;
		/// <summary>
		/// Last energy value drawn; its difference from the new value sets the animation length.
		/// </summary>
		private float prevEnergy;
		private bool isExausted;
		/// <summary>
		/// The running slider tween, which is killed before a new one starts so that two tweens
		/// never drive slider.value at the same time.
		/// </summary>
		private Sequence lerpEnergy;

		private IEnumerator hideAlertText;

		private void Start()
		{
			alertText.gameObject.SetActive(false);
		}

		/// <summary>
		/// Disabling the object stops its coroutines, so a pending hide is restarted here to make
		/// sure the alert still disappears.
		/// </summary>
		private void OnEnable()
		{
			if (hideAlertText != null)
			{
				hideAlertText = cHideAlertText();
				StartCoroutine(hideAlertText);
			}
			if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.energy != null)
			{
				// Setting prevEnergy to the current value makes the refresh below set the slider
				// directly instead of animating.
				prevEnergy = ManagerSingleton<DataManager>.get.energy.CurrentEnergy;
				isExausted = false;
				SetCurrentEnergySize();
				OnEnergyUpdated(null);
			}
		}

		public void OnEnergyUpdated(GameEventData data)
		{
			UpdateEnergy();
			CheckExaustState();
			CheckEnergyDepleted();
		}

		public void OnEnergyNotEnough(GameEventData data)
		{
			alertText.SetLocale("_ui_common_not_energy");
			alertText.gameObject.SetActive(true);
			if (hideAlertText != null)
			{
				StopCoroutine(hideAlertText);
			}
			hideAlertText = cHideAlertText();
			StartCoroutine(hideAlertText);
		}

		private IEnumerator cHideAlertText()
		{
			yield return Yielder.RealSeconds(2f, "UICommonEnergy");
			alertText.gameObject.SetActive(false);
			// Clearing the handle tells OnEnable and OnEnergyNotEnough that no hide is pending.
			hideAlertText = null;
		}

		public float BaseEnergySize
		{
			get
			{
				return MinWidth;
			}
		}

		public float CurrentEnergySize
		{
			get
			{
				return GetEnergySize(ManagerSingleton<DataManager>.get == null ? 0f : ManagerSingleton<DataManager>.get.energy.GetCurrentMaxEnergy());
			}
		}

		/// <summary>
		/// Maps energy linearly from BaseEnergy to MaxEnergy onto MinWidth to MaxWidth, with
		/// Mathf.Lerp clamping the fraction to 0..1. For example, with base 100, max 200 and a
		/// value of 150, the fraction is 0.5 and the width is 424.5.
		/// </summary>
		public float GetEnergySize(float energyValue)
		{
			if (ManagerSingleton<DataManager>.get == null)
			{
				return MinWidth;
			}
			float energyRange = ManagerSingleton<DataManager>.get.energy.MaxEnergy - ManagerSingleton<DataManager>.get.energy.BaseEnergy;
			float fraction = (energyValue - ManagerSingleton<DataManager>.get.energy.BaseEnergy) / energyRange;
			return Mathf.Lerp(MinWidth, MaxWidth, fraction);
		}

		public void SetBaseEnergySize()
		{
			SetEnergySize(BaseEnergySize);
		}

		public void SetCurrentEnergySize()
		{
			SetEnergySize(CurrentEnergySize);
		}

		public void SetEnergySize(float width)
		{
			Vector2 sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
			sizeDelta.x = width;
			base.GetComponent<RectTransform>().sizeDelta = sizeDelta;
		}

		private void UpdateEnergy()
		{
			float currentEnergy = ManagerSingleton<DataManager>.get.energy.CurrentEnergy;
			float maxEnergy = ManagerSingleton<DataManager>.get.energy.GetMaximEnergy();
			slider.minValue = 0f;
			slider.maxValue = maxEnergy;
			extraSlider.minValue = 0f;
			extraSlider.maxValue = maxEnergy;
			if (currentEnergy != prevEnergy)
			{
				// Bigger changes animate longer; for example, with maxAnimDuration 1, a change of
				// 25 out of a maximum of 100 lasts 0.25 s.
				float duration = maxAnimDuration * Mathf.Abs(currentEnergy - prevEnergy) / maxEnergy;
				if (lerpEnergy != null && lerpEnergy.active)
				{
					lerpEnergy.Kill(false);
				}
				lerpEnergy = DOTween.Sequence();
				lerpEnergy.Join(DOTween.To(() => slider.value, x => slider.value = x, currentEnergy, duration)).SetEase(Ease.OutSine).Play();
			}
			else
			{
				slider.value = currentEnergy;
			}
			prevEnergy = currentEnergy;
			if (energyUpdater != null)
			{
				energyUpdater.UpdateValue((int)currentEnergy);
			}
		}

		/// <summary>
		/// Shows a pending cost as the gap between the extra slider at the current energy and the
		/// main slider at what would remain. For example, a current energy of 30 and a cost of 50
		/// leave 0, and the negative check also turns NaN into 0.
		/// </summary>
		public void ShowConsumeEnergy(float consumeEnergy)
		{
			float currentEnergy = ManagerSingleton<DataManager>.get.energy.CurrentEnergy;
			float maxEnergy = ManagerSingleton<DataManager>.get.energy.GetMaximEnergy();
			float remaining = currentEnergy - consumeEnergy;
			if (!(remaining > 0f))
			{
				remaining = 0f;
			}
			slider.minValue = 0f;
			slider.maxValue = maxEnergy;
			extraSlider.minValue = 0f;
			extraSlider.maxValue = maxEnergy;
			slider.value = remaining;
			extraSlider.value = currentEnergy;
		}

		private void CheckExaustState()
		{
			// The sprite is reassigned on every call, but the animator triggers fire only on a
			// change of state, tracked by isExausted.
			if (ManagerSingleton<DataManager>.get.energy.IsExhaust())
			{
				energyBarImage.sprite = exaustedEnergyBar;
				if (!isExausted)
				{
					noEnergyAnim.SetTrigger("show");
					isExausted = true;
				}
			}
			else
			{
				energyBarImage.sprite = normalEnergyBar;
				if (isExausted)
				{
					noEnergyAnim.SetTrigger("hide");
					isExausted = false;
				}
			}
		}

		public void CheckEnergyDepleted()
		{
			_ = ManagerSingleton<DataManager>.get.energy.CurrentEnergy;
		}
	}
}
