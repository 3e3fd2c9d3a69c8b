/*
 * Animates a fighter image between pose transforms and shows short effects. Init copies the attack
 * and defense timings from the fighter's actions so that the poses match them. Each SetPose method
 * kills the running sequence and starts a new move-and-scale sequence on figther. After
 * SetPoseLifeEnded, the other pose calls do nothing until Init runs again. Effects run through one
 * coroutine slot, so only the latest one stays visible, for one second.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MelroTia;

public class UIFigtherPosesAFK : MonoBehaviour
{
	[SerializeField]
	private Transform poseAttack;

	[SerializeField]
	private Transform poseDefense;

	[SerializeField]
	private Transform poseIdle;

	[SerializeField]
	private Transform poseStun;

	[SerializeField]
	private Transform poseInit;

	[SerializeField]
	private Transform figther;

	[SerializeField]
	private Image figtherImg;

	[SerializeField]
	private Sprite sprtIdle;

	[SerializeField]
	private Sprite sprAttack;

	[SerializeField]
	private Sprite sprtDefense;

	[SerializeField]
	private GameObject defendedEffect;

	[SerializeField]
	private GameObject missEffect;

	[SerializeField]
	private GameObject damageEffect;

	[SerializeField]
	private GameObject preAttackEffect;

	/// <summary>
	/// These four timings are copied in Init from the fighter's action data.
	/// </summary>
	private float delayAttack;

	private float delayDefense;

	private float durationDefense;

	private float durationStun;

	private Sequence lerpPose;

	private IEnumerator showEffect;

	private bool lifeEnded;

	public void Init(FighterAFK fighterAFK)
	{
		delayAttack = fighterAFK.ActionAttack.ActionData.delayDuration;
		delayDefense = fighterAFK.ActionDefense.ActionData.delayDuration;
		durationDefense = fighterAFK.ActionDefense.ActionData.effectData.duration;
		durationStun = fighterAFK.ActionAttack.ActionData.effectData.stunDuration;
		defendedEffect.SetActive(value: false);
		missEffect.SetActive(value: false);
		damageEffect.SetActive(value: false);
		if (preAttackEffect != null)
		{
			preAttackEffect.SetActive(value: false);
		}
		// Clearing lifeEnded lets a new match animate after an earlier death.
		lifeEnded = false;
		SetPoseInit();
	}

	public void SetPoseInit()
	{
		if (lifeEnded)
		{
			return;
		}
		figtherImg.sprite = sprtIdle;
		// The fighter snaps to poseInit, then tweens to idle over 1 second.
		figther.position = poseInit.position;
		figther.localScale = poseInit.localScale;
		if (lerpPose != null && lerpPose.active)
		{
			lerpPose.Kill();
		}
		lerpPose = DOTween.Sequence().Join(figther.DOMove(poseIdle.position, 1f)).Join(figther.DOScale(poseIdle.localScale, 1f))
			.SetEase(Ease.OutQuad)
			.Play();
	}

	public void SetPoseAttack()
	{
		if (lifeEnded)
		{
			return;
		}
		if (preAttackEffect != null)
		{
			ShowEffect(preAttackEffect);
		}
		figtherImg.sprite = sprAttack;
		if (lerpPose != null && lerpPose.active)
		{
			lerpPose.Kill();
		}
		// The fighter goes out to poseAttack and back to idle with each leg taking delayAttack, so
		// delayAttack 0.25 gives 0.5s in total. A sequence killed early skips OnComplete, and the
		// next pose sets its own sprite.
		lerpPose = DOTween.Sequence().Join(figther.DOMove(poseAttack.position, delayAttack)).Join(figther.DOScale(poseAttack.localScale, delayAttack))
			.Append(figther.DOMove(poseIdle.position, delayAttack))
			.Join(figther.DOScale(poseIdle.localScale, delayAttack))
			.SetEase(Ease.OutQuad)
			.OnComplete(delegate
			{
				figtherImg.sprite = sprtIdle;
			})
			.Play();
	}

	public void SetPoseDefense()
	{
		if (lifeEnded)
		{
			return;
		}
		ShowEffect(missEffect);
		figtherImg.sprite = sprtDefense;
		if (lerpPose != null && lerpPose.active)
		{
			lerpPose.Kill();
		}
		// The fighter moves in over delayDefense, holds for durationDefense, then returns over
		// delayDefense; 0.2 and 1 give 1.4s.
		lerpPose = DOTween.Sequence().Join(figther.DOMove(poseDefense.position, delayDefense)).Join(figther.DOScale(poseDefense.localScale, delayDefense))
			.AppendInterval(durationDefense)
			.Append(figther.DOMove(poseIdle.position, delayDefense))
			.Join(figther.DOScale(poseIdle.localScale, delayDefense))
			.SetEase(Ease.OutQuad)
			.OnComplete(delegate
			{
				figtherImg.sprite = sprtIdle;
			})
			.Play();
	}

	public void SetPoseStun()
	{
		if (lifeEnded)
		{
			return;
		}
		ShowEffect(damageEffect);
		// The stun pose reuses the defense sprite.
		figtherImg.sprite = sprtDefense;
		if (lerpPose != null && lerpPose.active)
		{
			lerpPose.Kill();
		}
		// The hold uses durationStun from this fighter's own attack data, not from the hit
		// received.
		lerpPose = DOTween.Sequence().Join(figther.DOMove(poseStun.position, 0.1f)).Join(figther.DOScale(poseStun.localScale, 0.1f))
			.AppendInterval(durationStun)
			.Append(figther.DOMove(poseIdle.position, 0.5f))
			.Join(figther.DOScale(poseIdle.localScale, 0.5f))
			.SetEase(Ease.OutQuad)
			.OnComplete(delegate
			{
				figtherImg.sprite = sprtIdle;
			})
			.Play();
	}

	public void SetPoseAttackDefended()
	{
		if (lifeEnded)
		{
			return;
		}
		ShowEffect(defendedEffect);
		figtherImg.sprite = sprtIdle;
		if (lerpPose != null && lerpPose.active)
		{
			lerpPose.Kill();
		}
		lerpPose = DOTween.Sequence().Join(figther.DOMove(poseIdle.position, 0.5f)).Join(figther.DOScale(poseIdle.localScale, 0.5f))
			.SetEase(Ease.OutQuad)
			.Play();
	}

	public void SetPoseLifeEnded()
	{
		// The flag is set first so later pose calls return early; only Init clears it.
		lifeEnded = true;
		if (lerpPose != null && lerpPose.active)
		{
			lerpPose.Kill();
		}
		lerpPose = DOTween.Sequence().Join(figther.DOMove(poseInit.position, 1f)).Join(figther.DOScale(poseInit.localScale, 1f))
			.SetEase(Ease.OutQuad)
			.Play();
	}

	private void ShowEffect(GameObject effect)
	{
		// A new effect stops the previous coroutine, and ShowEffectCo then hides the old effect.
		if (showEffect != null)
		{
			StopCoroutine(showEffect);
		}
		showEffect = ShowEffectCo(effect);
		StartCoroutine(showEffect);
	}

	private IEnumerator ShowEffectCo(GameObject effect)
	{
		// Every effect other than the requested one is hidden; preAttackEffect is optional and
		// checked for null.
		if (effect != defendedEffect)
		{
			defendedEffect.SetActive(value: false);
		}
		if (effect != missEffect)
		{
			missEffect.SetActive(value: false);
		}
		if (effect != damageEffect)
		{
			damageEffect.SetActive(value: false);
		}
		if (effect != preAttackEffect && preAttackEffect != null)
		{
			preAttackEffect.SetActive(value: false);
		}
		effect.SetActive(value: true);
		yield return Yielder.Seconds(1f, "UIFigtherPosesAFK");
		effect.SetActive(value: false);
		// The slot is cleared only after the effect has been hidden.
		showEffect = null;
	}
}
