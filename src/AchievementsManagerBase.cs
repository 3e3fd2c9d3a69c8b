/*
 * Tracks numeric progress for each achievement in a saved variable keyed by the achievement's
 * name, and unlocks the achievement on the platform once the stored value meets the goal from the
 * achievements table. One manager instance is reached through Get, which reuses an existing scene
 * object or creates one. The concrete manager forwards unlock and clear requests to
 * MelroTia.SteamHelper by achievement name, and Initialize simply runs its callback.
 */
using System;
using UnityEngine;

public class AchievementManagerStandalone : AchievementsManagerBase<AchievementManagerStandalone> {
    public override void UnlockAchievement(GameAchievement achievement) {
        Debug.Log("Unlocked Achievement " + achievement.ToString());
        MelroTia.SteamHelper.UnlockAchievement(achievement.ToString());
    }

    public override void ClearAchievement(GameAchievement achievement) {
        Debug.Log("Clear Achievement " + achievement.ToString());
        MelroTia.SteamHelper.ClearAchievement(achievement.ToString());
    }
}

public class AchievementsManager : AchievementManagerStandalone {
    public override void Initialize(Action _onFinished) {
        Debug.Log("Initialized " + GetType().Name);
        base.Initialize(_onFinished);
    }
}

/// <summary>
/// The type parameter is the concrete subclass itself, so each subclass gets its own static
/// instance and lock.
/// </summary>
public abstract class AchievementsManagerBase<T> : MonoBehaviour, IAchievementManager
    where T : AchievementsManagerBase<T> {


    private static readonly object _lock = new object();

    private static T _instance;
    public static IAchievementManager Get {
        get {
            lock (_lock) {
                if (_instance == null) {
                    // When several instances exist, the first one found is kept and the
                    // GameObjects of the others are destroyed; only a newly created instance is
                    // marked DontDestroyOnLoad.
                    var instances = FindObjectsOfType<T>();

                    if (instances.Length > 0) {
                        for (var i = 1; i < instances.Length; i++) {
                            Destroy(instances[i].gameObject);
                        }

                        _instance = instances[0];
                    }

                    else {
                        _instance = new GameObject("Singleton<" + typeof(T).Name + ">").AddComponent<T>();
                        DontDestroyOnLoad(_instance.gameObject);
                    }
                }
            }
            return _instance;
        }
    }

    public abstract void ClearAchievement(GameAchievement achievement);

    public virtual void Initialize(Action onComplete) {
        onComplete?.Invoke();
    }

    public abstract void UnlockAchievement(GameAchievement achievement);

    /// <summary>
    /// Increments progress towards achieving a Stat-based achievement.
    /// </summary>
    /// <param name="achievement">Achievement Id</param>
    /// <param name="progress">Progress to add</param>
    public bool UpdateAchievementProgress(GameAchievement achievement, int progress = 1) {
        int achProgress = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(achievement.ToString(), 0);
        // The saved value reads as 0 when nothing is stored yet. SetAchievementProgress then
        // stores the same total and checks it; for example a saved 9 plus 1 gives 10, which
        // unlocks a goal of 10.
        achProgress += progress;

        Debug.Log($"UpdateAchievementProgress :: achievement {achievement.ToString()} :: achProgress {achProgress}");

        ManagerSingleton<DataManager>.get.db.Variable.SetVariable(achievement.ToString(), achProgress);

        return SetAchievementProgress(achievement, achProgress);
    }

    public bool SetAchievementProgress(GameAchievement achievement, int progress = 1) {
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable(achievement.ToString(), progress);
        DB.Achievements ach = ManagerSingleton<DataManager>.get.db.Achievements.GetByID(achievement);

        Debug.Log($"SetAchievementProgress :: achievementID {(int)achievement} :: DB.Achievements achID {ach.id}");

        // Normally progress must reach Events or more; with LessIsBetter it must be Events or
        // below, so a goal of 60 is met by 45. The method returns true only when UnlockAchievement
        // was called.
        if ((!ach.LessIsBetter && progress >= ach.Events) || (ach.LessIsBetter && progress <= ach.Events)) {
            //Achievement was completed
            if (!ach.LessIsBetter && progress >= ach.Events) {
                Debug.Log($"SetAchievementProgress :: currentProgress ({progress}) >= ach.Events ({ach.Events}) -> UnlockAchievement");
            }
            else if (ach.LessIsBetter && progress <= ach.Events) {
                Debug.Log($"LessIsBetter SetAchievementProgress :: currentProgress ({progress}) <= ach.Events ({ach.Events}) -> UnlockAchievement");
            }
            UnlockAchievement(achievement);
            return true;
        }
        return false;
    }
}
