/*
 * Tracks the player's drone as saved game state (name, memory slots, broken or fine, unlocked
 * features) and finds, spawns and clones the drone object in the scene. Most values live in the
 * DataManager save game or database, so the properties here read and write those records on each
 * access. Only the live drone component and its icon are cached in this class. Breaking, repairing
 * and feature unlocks change the saved state, then open or finish the repair mission and broadcast
 * the matching game events. Spawning, cloning and recording checks all go through GetDrone, so
 * later calls reuse the cached drone.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class DroneDataManager
{



    /// <summary>
    /// Calendar used by CanRecordWithoutLight for outdoor scenes: recording without night vision is
    /// allowed only while it reports the current game time as active.
    /// </summary>
    [SerializeField] public CalendarEvent DayNightCalendar;
    [SerializeField] private GameEvent DroneBrokenEvent = null;
    [SerializeField] private GameEvent DroneDetachedEvent = null;
    [SerializeField] private GameEvent DroneAttachedEvent = null;
    [SerializeField] private GameEvent DroneRepairedEvent = null;
    [SerializeField] private GameEvent DroneNestedEvent = null;

    /// <summary>
    /// Memory slot counts per level. Index 0 is the default for a save with no slots, and indices 1
    /// and 2 are applied by the Memory1 and Memory2 features, so the list needs at least three
    /// entries once those features exist.
    /// </summary>
    [SerializeField] public List<int> MemorySlotsLevels;

    #region Drone

    [Tooltip("Tiempo que tarda el dron en romperse con lluvia")]
    [SerializeField] public float TimeResistBadWeatherSeconds = 3.0f;


    /// <summary>
    /// Mission added when the drone breaks in bad weather and finished when it is repaired.
    /// </summary>
    [SerializeField] private MissionLogic _missionRepairDrone;

    [Serializable]
    public class DroneAIItem
    {
        public ItemID[] item;
        [Tooltip("Ocurre cada X dias de media")]
        public int ocurrenceEachDays;
    }
    [SerializeField] private List<DroneAIItem> DroneAIItems;

    /// <summary>
    /// Cached drone component, filled lazily by GetDrone; AddFeature reads it directly, so it only
    /// acts on a drone that was already resolved.
    /// </summary>
    private Dron dron = null;

    public string DroneName
    {
        // Never returns null, so the comparison in the setter always runs against a real string.
        get => ManagerSingleton<DataManager>.get.saveGame.drone_name ?? string.Empty;
        set
        {
            string droneNameValue = value;
            // A null, empty or whitespace-only name is replaced by a generated drone name, so the
            // saved name is never blank.
            if (string.IsNullOrEmpty(droneNameValue) || string.IsNullOrWhiteSpace(droneNameValue))
            {
                droneNameValue = ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(GeneratedNameType.DroneName);
            }
            var droneName = DroneName;
            // Writes only when the name changes, so the locale variable "drone" and the save stay
            // in step without redundant updates.
            if (!(droneName != null && droneName.CompareTo(droneNameValue) == 0))
            {
                LocaleManager.SetGameVar("drone", droneNameValue);
                ManagerSingleton<DataManager>.get.saveGame.drone_name = droneNameValue;
            }
        }
    }

    public int DroneUnlockedMemory
    {
        get
        {
            int droneMemorySlots = ManagerSingleton<DataManager>.get.saveGame.drone_slots;
            // A save with zero or negative slots gets the level-0 count, and that count is written
            // back so later reads return it directly.
            if (droneMemorySlots <= 0)
            {
                droneMemorySlots = MemorySlotsLevels[0];
                ManagerSingleton<DataManager>.get.saveGame.drone_slots = droneMemorySlots;
            }
            return droneMemorySlots;
        }

        set
        {
            // Mathf.Clamp with the current value as the minimum means memory can only grow: with 4
            // slots saved, setting 2 keeps 4 and setting 6 stores 6.
            ManagerSingleton<DataManager>.get.saveGame.drone_slots = Mathf.Clamp(value, ManagerSingleton<DataManager>.get.saveGame.drone_slots, value);
        }
    }

    /// <summary>
    /// Counts non-deleted videos still in the Project state; each one takes one memory slot.
    /// </summary>
    public int DroneUsedMemory => ManagerSingleton<DataManager>.get.db.Video.FillData(v => !v.is_deleted && v.state == VideoPublishState.Project).Count;
    public int DroneFreeMemory
    {
        get
        {
            int droneMemorySlots = DroneUnlockedMemory;
            int freeMemory = DroneUsedMemory;
            // Clamped to the range 0 to unlocked slots: 4 slots with 6 projects gives 0, not -2.
            return Mathf.Clamp(droneMemorySlots - freeMemory, 0, droneMemorySlots);
        }
    }

    private UnityEngine.Sprite DroneIcon;

    public UnityEngine.Sprite GetDroneIcon()
    {
        return DroneIcon;
    }

    public ItemState DroneState
    {
        get => ManagerSingleton<DataManager>.get.saveGame.drone_state;
        set
        {
            // Mirrors the state into the "broken_drone" variable (0 for Fine, 1 for anything else)
            // before saving it, so code that reads either source sees the same answer.
            ManagerSingleton<DataManager>.get.db.Variable.SetVariable("broken_drone", value == ItemState.Fine ? 0 : 1);
            ManagerSingleton<DataManager>.get.saveGame.drone_state = value;
        }
    }

    public void BreakDrone()
    {
        // Runs only if either the variable or the saved state says the drone is not broken, so a
        // drone that is already broken does not add the mission or fire the event a second time.
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("broken_drone") == 0 || ManagerSingleton<DataManager>.get.saveGame.drone_state == ItemState.Fine)
        {
            DroneState = ItemState.Broken;
            // The repair mission is added only under rain, electric storm or acid rain; other
            // breakages just set the state and broadcast.
            if (ManagerSingleton<DataManager>.get.saveGame.weather == Weather.Rain
           || ManagerSingleton<DataManager>.get.saveGame.weather == Weather.ElectricStorm
           || ManagerSingleton<DataManager>.get.saveGame.weather == Weather.AcidRain)
            {
                ManagerSingleton<MissionManager>.get.AddMission(_missionRepairDrone);
            }
            // The event is raised through the DataManager's drone manager, not through this
            // instance directly.
            ManagerSingleton<DataManager>.get.drone.LaunchBrokenEvent();
        }
    }
    public void RepairDrone()
    {
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("broken_drone") > 0 || ManagerSingleton<DataManager>.get.saveGame.drone_state == ItemState.Broken)
        {
            DroneState = ItemState.Fine;
            ManagerSingleton<DataManager>.get.drone.LaunchRepairedEvent();
            // Finishes the repair mission only if it is open and not yet completed, so repairing
            // without the mission is harmless.
            if (ManagerSingleton<MissionManager>.get.IsActiveMission(_missionRepairDrone.name) && !ManagerSingleton<MissionManager>.get.IsCompletedMission(_missionRepairDrone))
            {
                ManagerSingleton<MissionManager>.get.FinishMission(ManagerSingleton<MissionManager>.get.GetOpenMissionByName(_missionRepairDrone.name));
            }
        }
    }


    public void AddFeature(Item featureItem)
    {
        // Null items and items whose type is not DroneFeature are logged and ignored.
        if (featureItem == null || featureItem.itemType != InventoryItemType.DroneFeature)
        {
            Debug.LogError("Item cannot be added as feature = " + (featureItem != null ? featureItem.itemType.ToString() : "null"));
        }
        else
        {
            // Both the inventory entry and the unlocked-feature record are added only if absent,
            // so adding the same feature twice changes nothing there.
            if (!ManagerSingleton<DataManager>.get.inventory.HasItem(featureItem.id, InventorySpace.DroneFeature))
            {
                ManagerSingleton<DataManager>.get.inventory.AddItem(featureItem, 1, InventorySpace.DroneFeature);
            }

            if (ManagerSingleton<DataManager>.get.db.DroneFeatureUnlocked.GetByValue(featureItem.droneFeature) == null)
            {
                ManagerSingleton<DataManager>.get.db.DroneFeatureUnlocked.Save(new DB.DroneFeatureUnlocked { value = featureItem.droneFeature });
            }

            // The else-if chain applies at most one flag effect, checked in this order; an item
            // carrying both Memory1 and Memory2 gets only the Memory1 slot count.
            if (featureItem.droneFeature.HasFlag(DroneFeature.Memory1))
            {
                DroneUnlockedMemory = MemorySlotsLevels[1];
            }
            else if (featureItem.droneFeature.HasFlag(DroneFeature.Memory2))
            {
                DroneUnlockedMemory = MemorySlotsLevels[2];
            }
            else if (featureItem.droneFeature.HasFlag(DroneFeature.StealthMode))
            {
                // Runs only when a scene config exists, its area is restricted and a drone has
                // already been cached.
                if (ManagerSingleton<MelroTia.Manager.SceneManager>.get != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig != null &&
                    ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.IsSceneAreaRestricted() && dron != null)
                {
                    dron.SetDetachedMode(false);
                }
            }
            else if (featureItem.droneFeature.HasFlag(DroneFeature.Waterproof))
            {
                if (ManagerSingleton<MelroTia.Manager.SceneManager>.get != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig != null)
                {
                    ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.CheckDronInitialSceneState();
                }
            }
            else if (featureItem.droneFeature.HasFlag(DroneFeature.AntiFreeze))
            {
                if (ManagerSingleton<MelroTia.Manager.SceneManager>.get != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig != null)
                {
                    ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.CheckDronInitialSceneState();
                    // After the anti-freeze feature is added and the scene's drone state is
                    // rechecked, the drone is also repaired, which closes any open repair mission.
                    RepairDrone();
                }
            }

            // Checked by item id, separately from the flag chain, so it applies whatever flags the
            // item carries.
            if (featureItem.id.ToString().CompareTo("item_dronefeature_streaming") == 0)
            {
                ManagerSingleton<DataManager>.get.db.Variable.SetVariable("intro_interactives_live_streaming_enabled", 1);

                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                {
                    expiry_date = -1,
                    notification_queue = NotificationQueueType.FeatureUnlocked,
                    text = "streaming_onboarding"
                });

            }
        }
    }

    public bool IsFeatureUnlocked(DroneFeature feature)
    {
        return ManagerSingleton<DataManager>.get.db.DroneFeatureUnlocked.IsFeatureUnlocked(feature);
    }

    public void SpawnAndRefreshDrone(Action onComplete = null)
    {
        var installedDrone = GetDrone();
        if (installedDrone == null)
        {
            // The drone is spawned at the player's transform, or at the spawner's own transform
            // when no player object exists, and is then looked up again.
            ManagerSingleton<SpawnerManager>.get.SpawnDrone(ManagerSingleton<PlayerManager>.get.PlayerGO != null ? ManagerSingleton<PlayerManager>.get.PlayerGO.transform : ManagerSingleton<SpawnerManager>.get.transform);
            installedDrone = GetDrone();
        }
        // Assigning the state to itself re-runs the setter, which resyncs the "broken_drone"
        // variable with the saved state.
        DroneState = DroneState;
        // The icon, OnRefreshDrone and the caller's onComplete all run only after the cosmetic
        // refresh completes, in that order.
        installedDrone.RefreshCosmetic(dronItemID: null, onComplete: () =>
        {
            installedDrone.RecentlyInstalled();
            if (installedDrone.GetDroneItem() != null)
                DroneIcon = installedDrone.GetDroneItem().icon;
            OnRefreshDrone?.Invoke();
            onComplete?.Invoke();
        }, forceCosmeticOnDrone: false);
    }

    /// <summary>
    /// Raised after each completed SpawnAndRefreshDrone, once the drone icon has been updated.
    /// </summary>
    public Action OnRefreshDrone;

    public void InstallDrone(Item droneItem)
    {
        if (droneItem == null || droneItem.itemType != InventoryItemType.Drone)
        {
            Debug.LogError("Drone cannot be installed from " + (droneItem != null ? droneItem.name : "null") +
                " with type = " + (droneItem != null ? droneItem.itemType.ToString() : "null"));
        }
        else
        {
            DB.Inventory droneHousingInventory;
            // The housing record is looked up first in DroneHousing, then in Drones; if the item
            // is in neither, it is added to DroneHousing and that new record is used.
            if (ManagerSingleton<DataManager>.get.inventory.HasItem(droneItem.id, InventorySpace.DroneHousing))
            {
                droneHousingInventory = ManagerSingleton<DataManager>.get.db.Inventory.GetInventoryByItem(InventorySpace.DroneHousing, droneItem.id);
            }
            else if (ManagerSingleton<DataManager>.get.inventory.HasItem(droneItem.id, InventorySpace.Drones))
            {
                droneHousingInventory = ManagerSingleton<DataManager>.get.db.Inventory.GetInventoryByItem(InventorySpace.Drones, droneItem.id);
            }
            else
            {
                if (!ManagerSingleton<DataManager>.get.inventory.HasItem(droneItem.id, InventorySpace.DroneHousing))
                {
                    ManagerSingleton<DataManager>.get.inventory.AddItem(droneItem, 1, InventorySpace.DroneHousing);
                }
                droneHousingInventory = ManagerSingleton<DataManager>.get.db.Inventory.GetInventoryByItem(InventorySpace.DroneHousing, droneItem.id);
            }

            if (droneHousingInventory != null)
            {
                // Assigns the item onto the record before DroneInstall runs on it.
                droneHousingInventory.item = droneItem;
                droneHousingInventory.DroneInstall();
            }
        }
    }

    #endregion




    public bool CanRecordWithoutLight()
    {
        // Night vision always allows recording; without it, indoor scenes depend on the scene's
        // dark flag and other scenes depend on the day/night calendar.
        if (IsFeatureUnlocked(DroneFeature.NightVision)) return true;

        if (ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.sceneStyle == SceneStyle.Indoor)
        {
            return !ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.isDark;
        }

        return DayNightCalendar._calendarData.IsActiveIn(ManagerSingleton<TimeManager>.get.Time);
    }




    /// <summary>
    /// Each Launch method broadcasts its event only if one is assigned, so an unassigned event is
    /// silently skipped.
    /// </summary>
    public void LaunchBrokenEvent()
    {
        if (DroneBrokenEvent != null)
        {
            DroneBrokenEvent.Broadcast();
        }
    }

    public void LaunchDetachedEvent()
    {
        if (DroneDetachedEvent != null)
        {
            DroneDetachedEvent.Broadcast();
        }
    }

    public void LaunchAttachedEvent()
    {
        if (DroneAttachedEvent != null)
        {
            DroneAttachedEvent.Broadcast();
        }
    }



    public void LaunchRepairedEvent()
    {
        if (DroneRepairedEvent != null)
        {
            DroneRepairedEvent.Broadcast();
        }
    }

    public void LaunchNestedEvent()
    {
        if (DroneNestedEvent != null)
        {
            DroneNestedEvent.Broadcast();
        }
    }

    public Dron GetDrone()
    {
        // The lookup re-runs whenever the cached component compares equal to null, which in Unity
        // includes a destroyed object.
        if (dron == null)
        {
            GameObject dronObject = ReferencesManager.GetObject("dron");
            if (dronObject != null)
            {
                dron = dronObject.GetComponent<Dron>();
            }
        }
        return dron;
    }

    /// <summary>
    /// Delivers a drone through onComplete. If none exists, one is spawned first and a clone is
    /// always returned, whatever ifExistsClone says; if a drone exists, ifExistsClone chooses
    /// between a clone and the main drone itself. On spawn failure the callback gets null.
    /// </summary>
    public void InstantiateDrone(Transform anchor, Action<Dron> onComplete, bool ifExistsClone = true)
    {
        var mainDrone = GetDrone();
        if (mainDrone == null)
        {
            SpawnAndRefreshDrone(() =>
            {
                mainDrone = GetDrone();
                if (mainDrone == null)
                {
                    UnityEngine.Debug.LogError("No main drone can be found");
                    onComplete?.Invoke(null);
                }
                else
                {
                    Dron newDrone = null;
                    if (anchor != null)
                    {
                        newDrone = UnityEngine.Object.Instantiate(mainDrone, anchor);
                    }
                    else
                    {
                        newDrone = UnityEngine.Object.Instantiate(mainDrone);
                    }
                    // Local position, rotation and scale are reset so the clone sits exactly on
                    // the anchor; with no anchor these local values are world values.
                    newDrone.transform.localPosition = Vector3.zero;
                    newDrone.transform.localRotation = Quaternion.identity;
                    newDrone.transform.localScale = Vector3.one;
                    onComplete?.Invoke(newDrone);
                }
            });
        }
        else
        {
            if (ifExistsClone)
            {
                Dron newDrone = null;
                if (anchor != null)
                {
                    newDrone = UnityEngine.Object.Instantiate(mainDrone, anchor);
                }
                else
                {
                    newDrone = UnityEngine.Object.Instantiate(mainDrone);
                }
                newDrone.transform.localPosition = Vector3.zero;
                newDrone.transform.localRotation = Quaternion.identity;
                newDrone.transform.localScale = Vector3.one;
                onComplete?.Invoke(newDrone);
            }
            else
            {
                onComplete?.Invoke(mainDrone);
            }
        }
    }

    /// <summary>
    /// Same flow as the anchor overload, but clones are placed at the given world position and
    /// rotation with no parent.
    /// </summary>
    public void InstantiateDrone(Vector3 position, Quaternion rotation, Action<Dron> onComplete, bool ifExistsClone = true)
    {
        var mainDrone = GetDrone();
        if (mainDrone == null)
        {
            SpawnAndRefreshDrone(() =>
            {
                mainDrone = GetDrone();
                if (mainDrone == null)
                {
                    UnityEngine.Debug.LogError("No main drone can be found");
                    onComplete?.Invoke(null);
                }
                else
                {
                    Dron newDrone = UnityEngine.Object.Instantiate(mainDrone, position, rotation);
                    onComplete?.Invoke(newDrone);
                }
            });
        }
        else
        {
            if (ifExistsClone)
            {
                Dron newDrone = UnityEngine.Object.Instantiate(mainDrone, position, rotation);
                onComplete?.Invoke(newDrone);
            }
            else
            {
                onComplete?.Invoke(mainDrone);
            }
        }
    }

    /// <summary>
    /// The checks run in order and the first one that fails picks the message. A broken drone and a
    /// missing drone share one text. With showNotificationError, the localized message is queued as
    /// a game error that expires one time unit after now.
    /// </summary>
    public bool CanRecord(bool showNotificationError = true)
    {
        string errorNotificationText;
        Dron currentDrone = ManagerSingleton<DataManager>.get.drone.GetDrone();
        if (ManagerSingleton<DataManager>.get.saveGame.drone_state == ItemState.Broken)
        {
            errorNotificationText = "_error_no_dron_to_record";
        }
        else if (currentDrone == null)
        {
            errorNotificationText = "_error_no_dron_to_record";
        }
        else if (currentDrone.IsDetached && !currentDrone.canRecordDetached)
        {
            errorNotificationText = "_drone_dialogue_forbbiden_zone";
        }
        else if (!CanRecordWithoutLight())
        {
            errorNotificationText = "_error_dron_no_light";
        }
        else return true;


        if (showNotificationError)
        {
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
                extra_data = string.Empty,
                notification_queue = NotificationQueueType.GameError,
                text = LocaleManager.getLiteral(errorNotificationText),
            });
        }
        return false;
    }
}
