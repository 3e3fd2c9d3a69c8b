/*
 * A pose asset swaps the player character's animator and animation and spawns attachment hooks,
 * then undoes both later. ApplyPose and ClearPose each stop any pose coroutine still running on
 * NorsatixController.Instance before starting their own, so one asset runs only one transition at a
 * time. When the animation asks for a fade transition, the swap happens between two
 * WaitForObjectVanish yields on the character's visibility. ApplyPose stores the controller it
 * replaces so that ClearPose can put it back. Calling ClearPose without a prior ApplyPose leaves
 * the controller as it is and only despawns hooks.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Pose")]
public class Pose : ScriptableObject
{
  [SerializeField] public Sprite icon;
  [SerializeField] public LocaleKey poseName;
  [SerializeField] AnimationDefinition animation;
  [SerializeField] public float timeAnimationSeconds;
  [SerializeField] HooksDefinition hooksDefinition;

  public PoseBonusType bonusType;
  public int turnsDuration;
  public int turnsCooldown;
  public int bonusValue;

  public TrendName trend;

  /// <summary>
  /// Holds the controller that was in use before ApplyPose replaced it; null means there is nothing
  /// to restore. Because it lives on the asset, every user of the same Pose shares it.
  /// </summary>
  RuntimeAnimatorController previousAnimatorController;

  /// <summary>
  /// Holds the running apply or clear coroutine. Each coroutine sets it back to null at its end, so
  /// a finished routine is never stopped.
  /// </summary>
  Coroutine _routinePose;
  public void ApplyPose()
  {
    if (_routinePose != null)
    {
      NorsatixController.Instance.StopCoroutine(_routinePose);
      _routinePose = null;
    }
    _routinePose = NorsatixController.Instance.StartCoroutine(cApplyPose());
  }
  IEnumerator cApplyPose()
  {
    var cb = ManagerSingleton<PlayerManager>.get.CharacterBase;
    if (animation.fadeTransition && cb.playerVisibility != null)
    {
      // Only with a fade transition and a visibility component: yields with true before the swap,
      // and the matching yield after the swap passes false.
      yield return new WaitForObjectVanish(cb.playerVisibility, 0.3f, true);
    }
    var hm = ManagerSingleton<PlayerManager>.get.HooksManager;
    if (hm != null)
    {
      hooksDefinition.SpawnHooks(hm);
    }
    if (animation.animator != null)
    {
        // Stored only when a replacement controller exists, so ClearPose restores exactly what
        // this call changed. A second ApplyPose without a ClearPose in between keeps the
        // controller saved first.
        if (previousAnimatorController == null)
          previousAnimatorController = ManagerSingleton<PlayerManager>.get.animator.runtimeAnimatorController;
        ManagerSingleton<PlayerManager>.get.animator.runtimeAnimatorController = ManagerSingleton<PlayerManager>.get.AnonimizeAnimator(animation.animator, cb.characterSex);
    }
    if (!string.IsNullOrEmpty(animation.animation))
    {
      // Layer -1 plays the first state found with that name, starting at the normalized time
      // startTime.
      ManagerSingleton<PlayerManager>.get.animator.Play(animation.animation, -1, animation.startTime);
    }
    if (animation.fadeTransition && cb.playerVisibility != null)
    {
      yield return new WaitForObjectVanish(cb.playerVisibility, 0.3f, false);
    }
    _routinePose = null;
  }

  /// <summary>
  /// Instantiates the prefab under the hook only when the hook has no children, so repeated calls
  /// don't stack copies. It then copies the hook's layer onto the new object and its direct
  /// children, but not onto deeper descendants.
  /// </summary>
  void SpawnHook(Transform hook, GameObject prefab)
  {
    if (hook != null && prefab != null && hook.gameObject.transform.childCount <= 0)
    {
      var go = Instantiate(prefab, hook);

      if (hook != null && hook.gameObject != null)
      {
        go.layer = hook.gameObject.layer;
        // the next code changes the layer of all the child objects
        int count = go.transform.childCount;
        for (int i = 0; i < count; i++)
          go.transform.GetChild(i).gameObject.layer = hook.gameObject.layer;
      }
    }
  }

  public void ClearPose()
  {
    if (_routinePose != null)
    {
      NorsatixController.Instance.StopCoroutine(_routinePose);
      _routinePose = null;
    }
    _routinePose = NorsatixController.Instance.StartCoroutine(cClearPose());
  }
  /// <summary>
  /// Reverses cApplyPose inside the same optional fade: it restores the saved controller once and
  /// then clears it, then despawns the hooks.
  /// </summary>
  IEnumerator cClearPose()
  {
    var cb = ManagerSingleton<PlayerManager>.get.CharacterBase;
    if (animation.fadeTransition && cb.playerVisibility != null)
    {
      yield return new WaitForObjectVanish(cb.playerVisibility, 0.3f, true);
    }
    if (previousAnimatorController != null)
    {
        ManagerSingleton<PlayerManager>.get.animator.runtimeAnimatorController = previousAnimatorController;
        previousAnimatorController = null;
    }
    hooksDefinition.DespawnHooks();
    if (animation.fadeTransition && cb.playerVisibility != null)
    {
      yield return new WaitForObjectVanish(cb.playerVisibility, 0.3f, false);
    }
    _routinePose = null;
  }

}
