/*
 * Plays a gift hand-over between the player and the NPC whose ID is set in YoutuberId before
 * entering. On enter it finds a story or talent NPC (going to idle if neither exists), turns the
 * NPC towards the player and the player towards the NPC, and uses two flags so DoGiftAction runs
 * once, after both turns. A two-second delayed call forces the action if either turn has not
 * reported by then. DoGiftAction points the player's item picker at the NPC, plays the gift and
 * receive animations, and once both timed callbacks have fired, switches to idle and invokes
 * OnComplete. On exit a story NPC is unlocked with the same hash key used to lock it.
 */
using System;
using DG.Tweening;
using UnityEngine;


[CreateAssetMenu(menuName = "Game States/Gift")]
public class GameStateGift : GameStateBase
{
	[HideInInspector]
	public YoutuberID YoutuberId = YoutuberID.None;
	/// <summary>
	/// Invoked after the switch to idle, once both animations have finished.
	/// </summary>
	public Action OnComplete;

	private StoryNPCController _storyNPC = null;
	private TalentNPCController _talentNPC = null;
	private float NPCDistance = 1f;

	public override void OnEnterImpl()
	{
		_storyNPC = ManagerSingleton<NPCManager>.Instance.GetStoryNPCByID(YoutuberId);
		_talentNPC = ManagerSingleton<NPCManager>.Instance.GetTalentNPCByID(YoutuberId);
		// With no matching NPC the state goes straight to idle and skips the rest.
		if (_storyNPC == null && _talentNPC == null)
		{
			ManagerSingleton<GameStateManager>.Instance.ChangeGameState(nameof(GameStateIdle));
			return;
		}

		bool isReadyNPC = false;
		bool isReadyPlayer = false;

		if (_storyNPC != null)
		{
			// The lock key is this state's hash code, matched by the unlock in OnExitImpl.
			_storyNPC.LockStoryNPC(GetHashCode());
			_storyNPC.LookAtPlayer(true, () =>
			{
				if (!isReadyNPC)
				{
					isReadyNPC = true;
					if (isReadyNPC && isReadyPlayer)
					{
						DoGiftAction(_storyNPC.CharBase);
					}
				}
			});
		}
		else if (_talentNPC != null)
		{
			// A talent NPC turns only if a player exists; otherwise only the timeout can mark it
			// ready.
			if (ManagerSingleton<PlayerManager>.Instance != null && ManagerSingleton<PlayerManager>.Instance.Player != null)
			{
				_talentNPC.StartLookAt(ManagerSingleton<PlayerManager>.Instance.Player.transform, () =>
				{
					if (!isReadyNPC)
					{
						isReadyNPC = true;
						if (isReadyNPC && isReadyPlayer)
						{
							DoGiftAction(_talentNPC.CharBase);
						}
					}
				});
			}
		}

		// Calculate player position
		Transform NPC = _storyNPC != null ? _storyNPC.transform : _talentNPC.transform;
		Vector3 player = ManagerSingleton<PlayerManager>.Instance.Player.transform.position;


		// Player rotation
		Quaternion targetRot = Quaternion.LookRotation(NPC.transform.position - player);
		
		
		// A 0.1-second tween; its completion marks the player ready.
		ManagerSingleton<PlayerManager>.Instance.Player.transform.DORotateQuaternion(targetRot, 0.1f).OnComplete(() =>
		{
			if (!isReadyPlayer)
			{
				isReadyPlayer = true;
				if (isReadyNPC && isReadyPlayer)
				{
					DoGiftAction(_storyNPC != null ? _storyNPC.CharBase : _talentNPC.CharBase);
				}
			}
		});

		// ROLLBACK if action time exceeds 2 seconds
		NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
		{
			// If the NPC's turn never completes, both flags are set at 2 s and the action runs; a
			// later turn callback finds its flag set and does nothing.
			if (!isReadyNPC || !isReadyPlayer)
			{
				isReadyNPC = true;
				isReadyPlayer = true;
				DoGiftAction(_storyNPC != null ? _storyNPC.CharBase : _talentNPC.CharBase);
			}
		}, 2f));
	}

	public override void OnExitImpl()
	{
		if (_storyNPC != null)
			_storyNPC.UnlockStoryNPC(GetHashCode());
	}

	public override void OnUpdateImpl()
	{

	}

	private void DoGiftAction(CharacterBase npc)
	{
		CharacterBase charBasePlayer = ManagerSingleton<PlayerManager>.Instance.CharacterBase;
		// The picker learns which NPC receives the gift and gets the item from the player's
		// equipped item.
		charBasePlayer.itemsPicker.Receiver = npc;
		charBasePlayer.itemsPicker.GiftItemGetter = GetEquippedItem;

		bool giftDone = false;
		bool receiveDone = false;

		//ApplyReceive Hurry Up before the Gift animation is completed
		ApplyReceiveItemAnimation(npc, () =>
		{
			receiveDone = true;
			if (giftDone && receiveDone)
			{
				Debug.Log($"GameStateGift completed");
				ManagerSingleton<GameStateManager>.Instance.ChangeGameState(nameof(GameStateIdle));
				
				OnComplete?.Invoke();
			}
		});

		//NPC finished receive aniomation, Gift ends
		float _gift_time = charBasePlayer.AnimGiftItem.Duration;
        charBasePlayer.animator.CrossFadeInFixedTime(charBasePlayer.AnimGiftItem.animation, 0.1f);
        charBasePlayer.DisableWalking(false);
		NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
		{
			giftDone = true;
			if (giftDone && receiveDone)
			{
				Debug.Log($"GameStateGift completed");
				ManagerSingleton<GameStateManager>.Instance.ChangeGameState(nameof(GameStateIdle));

				OnComplete?.Invoke();
			}
		}, _gift_time));
	}

	private Item GetEquippedItem()
	{
        Item itemEquipped = null;
        // Returns null when nothing is equipped.
        if (ManagerSingleton<PlayerManager>.Instance.HooksManager.EquippedItemInstance != null)
        {
            itemEquipped = ManagerSingleton<PlayerManager>.Instance.HooksManager.EquippedItemInstance.GetComponent<Item>();
        }

		return itemEquipped;
	}

    private void ApplyReceiveItemAnimation(CharacterBase character, Action onComplete = null)
    {
        // Layer 0's current state is captured before the crossfade, so the NPC can return to it
        // afterwards.
        AnimatorStateInfo prevState = character.animator.GetCurrentAnimatorStateInfo(0);
        float _receive_time = character.AnimReceiveItem.Duration;
        character.animator.CrossFadeInFixedTime(character.AnimReceiveItem.animation, 0.1f);
        NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
        {
            // After the receive animation's duration, fades back to the captured state over 0.1 s,
            // then reports completion.
            character.animator.CrossFadeInFixedTime(prevState.fullPathHash, 0.1f);
            onComplete?.Invoke();
        }, _receive_time));
    }
}
