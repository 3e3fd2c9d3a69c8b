/*
 * Shows one fighter on the monitor. Setup binds the life slider to onLifeChanged and forwards
 * attack, defense, hit, block and death events to the pose component. Each life change animates
 * the slider with DOTween over a time proportional to the change.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIFigtherAFK : MonoBehaviour
{
	[SerializeField]
	private UIFigtherPosesAFK UIFigtherPosesAFK;

	[SerializeField]
	private Slider sliderLife;

	[SerializeField]
	private float maxAnimLifeDuration;

	private Sequence lerpLife;

	private float prevLife;

	private float maxLife;

	private FighterAFK fighterAFK;

	public void Setup(FighterAFK fighterAFK)
	{
		this.fighterAFK = fighterAFK;
		InitLife();
		// Init runs before the subscriptions so the poses read action timings and reset first.
		UIFigtherPosesAFK.Init(fighterAFK);
		fighterAFK.ActionAttack.onStartPerformAction += UIFigtherPosesAFK.SetPoseAttack;
		fighterAFK.ActionDefense.onStartPerformAction += UIFigtherPosesAFK.SetPoseDefense;
		fighterAFK.onReceiveAttack += UIFigtherPosesAFK.SetPoseStun;
		fighterAFK.onDefenseSucceeded += UIFigtherPosesAFK.SetPoseAttackDefended;
		fighterAFK.onLifeEnded += UIFigtherPosesAFK.SetPoseLifeEnded;
	}

	private void InitLife()
	{
		maxLife = fighterAFK.LifeMaxAmount;
		prevLife = maxLife;
		fighterAFK.onLifeChanged += UpdateLife;
		sliderLife.minValue = 0f;
		sliderLife.maxValue = maxLife;
		sliderLife.value = maxLife;
	}

	private void UpdateLife(float life)
	{
		sliderLife.minValue = 0f;
		sliderLife.maxValue = maxLife;
		if (life != prevLife)
		{
			// Example: maxAnimLifeDuration 1, maxLife 100 and life dropping from 100 to 80 give 1
			// × 20 / 100 = 0.2s.
			float animDuration = maxAnimLifeDuration * Mathf.Abs(life - prevLife) / maxLife;
			if (lerpLife != null && lerpLife.active)
			{
				// The running tween is killed so the new one starts from the slider's current
				// value.
				lerpLife.Kill();
			}
			lerpLife = DOTween.Sequence().Join(DOTween.To(() => sliderLife.value, delegate(float x)
			{
				sliderLife.value = x;
			}, life, animDuration)).SetEase(Ease.OutQuad)
				.Play();
		}
		else
		{
			sliderLife.value = life;
		}
		prevLife = life;
	}
}
