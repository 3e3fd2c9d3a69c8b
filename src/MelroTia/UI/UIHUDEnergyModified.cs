/*
 * Plays an energy-change notification in one of two forms, chosen by parsing extra_data as a bool.
 * An increase animates the energy bar from param1 to param2. A miss spawns a tooltip that animates
 * from param1 to param2. Each path removes the notification from NotificationManager partway
 * through via a delayed coroutine, and calls onComplete when its DOTween sequence ends. Both the
 * removal and the callback are skipped if this object is inactive by then.
 */
using DG.Tweening;
using TMPro;
using MelroTia.Manager;
using UnityEngine;

namespace MelroTia.UI{
public class UIHUDEnergyModified : MonoBehaviour
{
	[SerializeField]
	private UICommonEnergy m_handle;
	[SerializeField]
	private Animator m_animator;
	[SerializeField]
	private float m_delayOpen = 1f;
	[SerializeField]
	private float m_duration = 1f;
	[SerializeField]
	private float m_delayClose = 1f;
	[SerializeField]
	private TextMeshProUGUI m_textPrev;
	[SerializeField]
	private TextMeshProUGUI m_textNext;
	[SerializeField]
	private float m_delayOpenMissed = 1f;
	[SerializeField]
	private float m_durationMissed = 1f;
	[SerializeField]
	private float m_delayCloseMissed = 1f;
	[SerializeField]
	private UIWorldTooltipsEnergyMinigame m_prefabEnergyMissed;
	private UIWorldTooltipsEnergyMinigame _instanceEnergyMissed;

	public void ShowNotification( DB.Notification notification, System.Action onComplete ){
		// bool.Parse accepts only "true" or "false" (any case, surrounding whitespace allowed);
		// null or any other text throws.
		bool increased = bool.Parse( notification.extra_data );

		if( increased ){
			ShowEnergyIncreased( notification, onComplete );
		}else{
			ShowEnergyMissed( notification, onComplete );
		}
	}

	private void OnDisable()
    {
		if(m_handle != null && m_handle.gameObject != null){
			m_handle.gameObject.SetActive( false );
		}

		HideTooltip();
    }

	private void ShowEnergyIncreased( DB.Notification notification, System.Action onComplete ){
		// Both params must be integer strings. The labels show the original strings formatted, not
		// the parsed values.
		int energyPrev = int.Parse( notification.param1 );
		int energyNext = int.Parse( notification.param2 );
		m_textPrev.text = LocaleManager.formatNumber( notification.param1 );
		m_textNext.text = LocaleManager.formatNumber( notification.param2 );
		float prevSize = m_handle.GetEnergySize( energyPrev );
		float nextSize = m_handle.GetEnergySize( energyNext );

		// The bar is set to the old size before the sequence starts, so it holds that value during
		// the opening delay.
		this.m_handle.gameObject.SetActive( true );
		this.m_handle.SetEnergySize( prevSize );

		// With the defaults (1 s delay, 1 s tween, 1 s close) the bar hides and onComplete fires
		// at about 3 s. The notification is removed at 2 s, when the tween ends.
		DOTween.Sequence().AppendInterval( m_delayOpen ).Append( UpdatingEnergySize( prevSize, nextSize ) ).AppendInterval( m_delayClose ).OnComplete( () =>
		{
			if (this.gameObject != null && this.gameObject.activeInHierarchy)
			{
				if (m_handle != null && m_handle.gameObject != null)
				{
					m_handle.gameObject.SetActive(false);
				}

				onComplete?.Invoke();
			}
		});

		float waitLenght = m_delayOpen + m_duration;

		StartCoroutine(Utils.DelayedFunction(() =>
		{
			if (this.gameObject != null && this.gameObject.activeInHierarchy)
			{
				if (ManagerSingleton<NotificationManager>.get != null)
					ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, false);
			}
		}, waitLenght));
	}

	/// <summary>
	/// Tweens a captured local float and pushes each eased step to the bar. On completion it hands
	/// off to m_handle.SetCurrentEnergySize instead of holding finalValue.
	/// </summary>
	private DG.Tweening.Tween UpdatingEnergySize(float startValue, float finalValue){
		float lerpValue = startValue;

		return DOTween.To(() => lerpValue, x => lerpValue = x, finalValue, m_duration).SetEase( Ease.InOutCubic ).OnUpdate( () =>
		{
			m_handle.SetEnergySize( lerpValue );
		}).OnComplete( m_handle.SetCurrentEnergySize );
	}

	private void ShowEnergyMissed( DB.Notification notification, System.Action onComplete ){
		int exercisesMissed = int.Parse( notification.param1 );
		int energyMissed = int.Parse( notification.param2 );

		int exercisesAccumulated = ManagerSingleton<DataManager>.get.energy.GetCurrentExercises();
		int exercisesToLevelUp = ManagerSingleton<DataManager>.get.energy.exercisesToLevelUp;

		// With zero missed exercises, no tooltip appears. The notification is removed and
		// onComplete runs at once, and unlike the delayed path this does not check
		// NotificationManager for null.
		if( exercisesMissed == 0 ){
			ManagerSingleton<NotificationManager>.get.RemoveNotification( notification, false );
			onComplete?.Invoke();
			return;
		}

		// Uses m_duration, not m_durationMissed, so with the default the notification is removed
		// after 0.5 s.
		float waitLenght = m_duration * 0.5f;

		StartCoroutine(Utils.DelayedFunction(() =>
		{
			if (this.gameObject != null && this.gameObject.activeInHierarchy)
			{
				if (ManagerSingleton<NotificationManager>.get != null)
					ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, false);
			}
		}, waitLenght));

		// Only the latest tooltip is tracked in _instanceEnergyMissed, and HideTooltip destroys
		// that one.
		_instanceEnergyMissed = Instantiate(m_prefabEnergyMissed, this.transform);
		_instanceEnergyMissed.SetTooltipEnergyMinigame(ManagerSingleton<PlayerManager>.get.Player);
		_instanceEnergyMissed.Initialize(exercisesAccumulated, 0f, exercisesToLevelUp, false);
		_instanceEnergyMissed.InitializeExercises(exercisesMissed, 0f, exercisesToLevelUp);
		_instanceEnergyMissed.ActiveBadEffect();

		// Both integers pass as floats, so the tooltip's missed value animates from param1 to
		// param2.
		DOTween.Sequence().AppendInterval(m_delayOpenMissed).Append(UpdatingExercisesMissing(exercisesMissed, energyMissed)).AppendInterval(m_delayCloseMissed).OnComplete(() =>
		{
			if (this.gameObject != null && this.gameObject.activeInHierarchy)
			{
				HideTooltip();
				onComplete?.Invoke();
			}
		});
	}

	private void HideTooltip()
	{
		if (_instanceEnergyMissed != null && _instanceEnergyMissed.gameObject != null)
		{
			_instanceEnergyMissed.HideTooltip();
			Destroy(_instanceEnergyMissed.gameObject);
		}
	}

	private DG.Tweening.Tween UpdatingExercisesMissing(float startValue, float finalValue)
	{
		float lerpValue = startValue;

		return DOTween.To(() => lerpValue, x => lerpValue = x, finalValue, m_durationMissed).SetEase(Ease.InOutCubic).OnUpdate(() =>
		{
			_instanceEnergyMissed.SetExercisesMissed(lerpValue);
		}).OnComplete(() =>
		{
			// Sets the exact final value after the eased updates so the tooltip ends precisely on
			// it.
			_instanceEnergyMissed.SetExercisesMissed(finalValue);
		});
    }
}

}
