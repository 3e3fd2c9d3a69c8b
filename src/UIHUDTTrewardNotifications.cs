/*
 * Presents a mission-reward notification for the HUD notification queue. ShowNotification looks up
 * the mission state by the id in param1 and the mission by the name in extra_data. If either
 * lookup fails or the mission was not successful, it removes the notification and calls onComplete
 * at once. Otherwise it fills the panel with the mission's title, description and ticket reward,
 * and starts a coroutine that follows the panel's animation to the end.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MelroTia;
using System;

public class UIHUDTTRewardNotifications : MonoBehaviour
{


    [SerializeField] GameObject rewardPanelTT;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI points;

    public void ShowNotification(Notification notification, Action onComplete)
    {
        // param1 must hold an integer id; int.Parse throws on any other text.
        MissionState missionState = ManagerSingleton<DataManager>.get.db.MissionState.GetByID(int.Parse(notification.param1));
        MissionLogic missionLogic = ManagerSingleton<MissionManager>.get.GetMissionByName( notification.extra_data);
        
        if (missionState == null || missionLogic == null || !missionState.successful)
        {
            ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, false);
            if (onComplete != null)
                onComplete.Invoke();
            return;
        }

        rewardPanelTT.SetActive(true);

        title.text = missionLogic.GetTitle();
        description.text = missionLogic.GetDescription();
        // Expects the mission found by name to be a ChallengeLogic.
        int coinsEarned = (missionLogic as ChallengeLogic).GetTubiTicketsReward();
        points.text = coinsEarned.ToString();

        StartCoroutine(CheckNotificationProgress(notification, onComplete));

    }
    
    /// <summary>
    /// Disabling stops the progress coroutine and hides the panel, so onComplete is not called for
    /// the notification that was interrupted.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();
        rewardPanelTT.SetActive(false);
    }


    /// <summary>
    /// Waits until the first Animator under the panel reaches half of its current state on layer 0,
    /// then removes the notification from the manager. At normalizedTime 1 it hides the panel and
    /// calls onComplete.
    /// </summary>
    private IEnumerator CheckNotificationProgress(Notification notification, Action onComplete)
    {
        Animator animator = rewardPanelTT.GetComponentInChildren<Animator>();
        while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
        {
            yield return null;
        }
        ManagerSingleton<NotificationManager>.get.RemoveNotification(notification, false);
        while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return null;
        }
        rewardPanelTT.SetActive(false);
        onComplete?.Invoke();
    }
}
