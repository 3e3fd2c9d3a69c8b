/*
 * Lets a GameObject evaluate its inspector-set CustomFilter with the current scene, the object and
 * the game time; it returns false when the scene or time manager is missing.
 */
using DB;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;

[RequireComponent(typeof(Item))]
public class CustomFilterBehaviour : MonoBehaviour
{
    public CustomFilter Filters;
    public bool IsValid()
    {
        if (ManagerSingleton<MelroTia.Manager.SceneManager>.get != null && ManagerSingleton<TimeManager>.get != null && Filters.IsValid((ManagerSingleton<SceneManager>.get.currentScene, gameObject, ManagerSingleton<TimeManager>.get.Time)))
        {
            return true;
        }
        return false;
    }
}
