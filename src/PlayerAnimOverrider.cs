/*
 * Applies the female or male animator override controller to the player, chosen by the sex stored
 * for the youtuber in the data manager. If the matching controller is unassigned, or the sex is
 * neither, the animator is left unchanged.
 */
using UnityEngine;

[System.Serializable]
public struct PlayerAnimOverrider
{
    [SerializeField] private AnimatorOverrideController overrideAnimFemale, overrideAnimMale;

    public void Override()
    {
        ESex genre = ManagerSingleton<DataManager>.Get.youtuber.sex;
        if (genre == ESex.Female && overrideAnimFemale != null)
        {
            ManagerSingleton<PlayerManager>.Get.SetOverrideAnimator(overrideAnimFemale);
        }
        else if (genre == ESex.Male && overrideAnimMale != null)
        {
            ManagerSingleton<PlayerManager>.Get.SetOverrideAnimator(overrideAnimMale);
        }
    }
}
