/*
 * Shows the streaming request level from the save game on a slider, along with the number of
 * subscribers requesting streaming, and escalates effects as the level rises. effectsOnUpdate is
 * walked from the highest index down. Crossing an effect's threshold turns that effect on and
 * switches the one below it off after m_delayStopEffect. Falling to zero fires the crash explosion
 * and clears all effects. OnEnable restores the current state without any transition.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIHUDStreamingRequest : MonoBehaviour
	{
		[Serializable]
		private struct StreamingEffect
		{
			public int threshold;

			public GameObject effect;
		}

		[SerializeField]
		private TextMeshProUGUI subsWillingText;

		[SerializeField]
		private Slider slider;

		[SerializeField]
		private GameObject crashExplosion;

		[SerializeField]
		private StreamingEffect[] effectsOnUpdate;

		[SerializeField]
		private float m_delayStopEffect = 0.2f;

		/// <summary>
		/// The last level handled. UpdateEffects only treats thresholds above it as newly crossed.
		/// </summary>
		private int _prevTemperature = 0;

		private void OnEnable()
		{
			RestoreLastRequest();
		}

		private void OnDisable()
		{
			DeactiveAllEfects();
		}

		private void RestoreLastRequest()
		{
			_prevTemperature = GetTemperature();
			UpdateSlider(_prevTemperature);
			UpdateEffects(_prevTemperature);
		}

		private void UpdateRequesters()
		{
			int temperature = GetTemperature();
			UpdateSlider(temperature);
			// Effects change only on a rise; a fall that stays above zero leaves them as they are.
			if (temperature > _prevTemperature)
			{
				UpdateEffects(temperature);
			}
			if (temperature == 0f)
			{
				// A drop from a positive level to zero plays the crash explosion, then turns every
				// effect off.
				if (_prevTemperature > 0)
				{
					crashExplosion.SetActive(value: true);
				}
				DeactiveAllEfects();
			}
			_prevTemperature = temperature;
		}

		public void OnRequestUpdated(GameEventData data)
		{
			UpdateRequesters();
		}

		private void DeactiveAllEfects()
		{
			DeactiveEffects(0, effectsOnUpdate.Length);
		}

		private void DeactiveEffects(int start, int final)
		{
			for (int i = start; i < final; i++)
			{
				effectsOnUpdate[i].effect.SetActive(value: false);
			}
		}

		private int GetTemperature()
		{
			// The saved request value is truncated to an int.
			return (int)ManagerSingleton<DataManager>.get.saveGame.streaming_request;
		}

		private void UpdateSlider(int temperature)
		{
			subsWillingText.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.get.streaming.GetSubsRequestingStreaming());
			slider.value = temperature;
		}

		private void UpdateEffects(int temperature)
		{
			bool anyEffectActive = IsAnyEffectActive();
			// With thresholds 10, 20, 30, previous 5 and level 25: index 2 fails because 25 < 30.
			// Index 1 switches on, index 0 is scheduled off, and the method returns, so one effect
			// at most turns on per call.
			for (int i = effectsOnUpdate.Length - 1; i >= 0; i--)
			{
				if (effectsOnUpdate[i].threshold > _prevTemperature)
				{
					if (temperature >= effectsOnUpdate[i].threshold)
					{
						effectsOnUpdate[i].effect.SetActive(value: true);
						if (i <= 0)
						{
							break;
						}
						int previous = i - 1;
						StartCoroutine(Utils.DelayedFunction(delegate
						{
							effectsOnUpdate[previous].effect.SetActive(value: false);
						}, m_delayStopEffect));
						return;
					}
				}
				else if (!anyEffectActive && !effectsOnUpdate[i].effect.activeSelf)
				{
					effectsOnUpdate[i].effect.SetActive(value: true);
					return;
				}
			}
		}

		private bool IsAnyEffectActive()
		{
			for (int i = effectsOnUpdate.Length - 1; i >= 0; i--)
			{
				if (effectsOnUpdate[i].effect.activeSelf)
				{
					return true;
				}
			}
			return false;
		}
	}
}
