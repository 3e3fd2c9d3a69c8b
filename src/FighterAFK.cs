/*
 * Holds one fighter's life, stun and defense-window state. InitActions must run after
 * construction: it builds the defense action, whose effect returns to OnReceiveDefense, and the
 * attack action, whose effect is sent to the rival callback. Attack and Defense start an action
 * only while the fighter is not stunned, busy or defending, and OnEndAction clears the busy flag.
 * OnReceiveAttack either counts the hit as blocked or subtracts life, cancels actions and stuns.
 * UpdateFighter ticks both actions and counts down the stun and defense timers.
 */
using System;

public class FighterAFK
{
	private float lifeAmount;

	private float currentStunTime;

	private bool isStuned;

	private float currentDefendedTime;

	private float totalDefendedTime;

	/// <summary>
	/// This is the share of the defense window, counted from its start, in which a hit counts as
	/// blocked.
	/// </summary>
	private float defendedValidPercent;

	private bool isDefending;

	private string debugName;

	public FighterDataAFK Data { get; private set; }

	public ActionDefenseAFK ActionDefense { get; private set; }

	public ActionAttackAFK ActionAttack { get; private set; }

	public bool IsDoingAction { get; private set; }

	public bool IsAlive { get; private set; }

	public float LifeMaxAmount { get; private set; }

	public event Action<float> onLifeChanged;

	public event Action onLifeEnded;

	public event Action onReceiveAttack;

	public event Action onDefenseSucceeded;

	public FighterAFK(FighterDataAFK fighterData, string debugName)
	{
		LifeMaxAmount = fighterData.lifeMaxAmount;
		lifeAmount = LifeMaxAmount;
		Data = fighterData;
		IsAlive = true;
		this.debugName = debugName;
	}

	public void InitActions(Action<AttackEffectDataAFK> attackRivalCallback)
	{
		ActionDefense = new ActionDefenseAFK(Data.defenseData, OnReceiveDefense);
		ActionDefense.onPerformActionCompleted += OnEndAction;
		ActionDefense.onPerformActionCanceled += OnEndAction;
		ActionAttack = new ActionAttackAFK(Data.attackData, attackRivalCallback);
		ActionAttack.onPerformActionCompleted += OnEndAction;
		ActionAttack.onPerformActionCanceled += OnEndAction;
	}

	public void OnReceiveAttack(AttackEffectDataAFK attackData)
	{
		bool attackDefended = false;
		if (isDefending)
		{
			// Example: duration 1 and percentValid 0.3 give a threshold of 0.7. A hit 0.2s in
			// leaves 0.8 remaining, and 0.8 > 0.7 means it is blocked. A hit 0.5s in leaves 0.5,
			// which is not blocked.
			float defendedTimeThreshold = 1f - defendedValidPercent;
			attackDefended = currentDefendedTime / totalDefendedTime > defendedTimeThreshold;
		}
		if (!attackDefended)
		{
			SubtractLife(attackData.damege);
			ActionDefense.TryCancelAction();
			ActionAttack.TryCancelAction();
			// SetStun does not extend a stun that is already running.
			SetStun(attackData.stunDuration);
			this.onReceiveAttack?.Invoke();
			return;
		}
		ActionAttack.ResetColdDown();
		// A block ends the defense window and clears the busy flag at once, so the next Attack
		// call can succeed if not stunned.
		IsDoingAction = false;
		isDefending = false;
		currentDefendedTime = 0f;
		this.onDefenseSucceeded?.Invoke();
	}

	private void SubtractLife(float damege)
	{
		lifeAmount -= damege;
		// Life is clamped at 0, and onLifeEnded fires before the final onLifeChanged.
		if (lifeAmount <= 0f)
		{
			lifeAmount = 0f;
			IsAlive = false;
			this.onLifeEnded?.Invoke();
		}
		this.onLifeChanged?.Invoke(lifeAmount);
	}

	private void OnReceiveDefense(DefenseEffectDataAFK defenseData)
	{
		// A defense effect arriving while stunned opens no window, but the busy flag is still
		// cleared.
		if (!isStuned)
		{
			SetDefended(defenseData.duration, defenseData.percentValid);
		}
		IsDoingAction = false;
	}

	public void Attack()
	{
		// Because of short-circuiting, TryPerformAction is only called when the fighter is free.
		if (!isStuned && !IsDoingAction && !isDefending && ActionAttack.TryPerformAction())
		{
			IsDoingAction = true;
		}
	}

	public void Defense()
	{
		if (!isStuned && !IsDoingAction && !isDefending && ActionDefense.TryPerformAction())
		{
			IsDoingAction = true;
		}
	}

	public void UpdateFighter(float deltaTime)
	{
		ActionDefense.UpdateAction(deltaTime);
		ActionAttack.UpdateAction(deltaTime);
		UpdateStuned(deltaTime);
		UpdateDefended(deltaTime);
	}

	private void SetStun(float stunDuration)
	{
		if (!isStuned)
		{
			currentStunTime = stunDuration;
			isStuned = true;
		}
	}

	private void UpdateStuned(float deltaTime)
	{
		if (isStuned)
		{
			currentStunTime -= deltaTime;
			if (currentStunTime <= 0f)
			{
				currentStunTime = 0f;
				isStuned = false;
			}
		}
	}

	private void SetDefended(float defendedTime, float percentValid)
	{
		// A window already open is not restarted.
		if (!isDefending)
		{
			currentDefendedTime = defendedTime;
			totalDefendedTime = defendedTime;
			defendedValidPercent = percentValid;
			isDefending = true;
		}
	}

	private void UpdateDefended(float deltaTime)
	{
		if (isDefending)
		{
			currentDefendedTime -= deltaTime;
			if (currentDefendedTime <= 0f)
			{
				currentDefendedTime = 0f;
				isDefending = false;
			}
		}
	}

	public void OnEndAction()
	{
		IsDoingAction = false;
	}
}
