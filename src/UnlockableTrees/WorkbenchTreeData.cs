/*
 * A tree for one workbench item. Its costs, level and unlock checks all come from unlockCondition.
 * A successful unlock copies the tree's parameters into the workbench config and re-initialises
 * the nodes. InstallWorkbench checks the house's workbench limit and the current scene, then
 * pauses input and loads the workbench prefab into home space. A coroutine started on the
 * TimeManager restores input once the house-edit game state is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia.Manager;

namespace UnlockableTrees
{
    [CreateAssetMenu(menuName = "WorkbechTrees/Tree")]
    public class WorkbenchTreeData : TreeData
    {
        [SerializeField] LocaleKey extraDescription;
        [SerializeField] ItemID workbenchID;
        [SerializeField] WorkbenchTreeUnlockCondition unlockCondition;
        /// <summary>
        /// This cached flag is refreshed only by Init and TryUnlockTree.
        /// </summary>
        bool isUnlocked = false;
        public WorkbenchParamDictionary parameters;
        public int TalentPointsCost
        {
            get
            {
                return unlockCondition.TalentPointsCost;
            }
        }

        public int CoinsCost
        {
            get
            {
                return unlockCondition.CoinsCost;
            }
        }

        public ItemID WorkbenchID
        {
            get
            {
                return workbenchID;
            }
        }

        public bool CanBeUnlocked
        {
            get
            {
                return unlockCondition.IsScreenplayUnlocked();
            }
        }

        public bool IsPlaced
        {
            get
            {
                return unlockCondition.IsPlaced(workbenchID);
            }
        }
        public bool IsBought
        {
            get
            {
                return unlockCondition.IsBought(workbenchID);
            }
        }
        public bool IsUnlocked
        {
            get
            {
                return isUnlocked;
            }
        }
        public int Level
        {
            get
            {
                return unlockCondition.GetLevel(workbenchID);
            }
        }
        public LocaleKey ExtraDescription
        {
            get
            {
                return extraDescription;
            }
        }

        public void Equip()
        {
            foreach (var workbenchParameter in parameters)
            {
                ManagerSingleton<DataManager>.get.db.WorkbenchConfig.SetConfigValue(workbenchParameter.Key, workbenchParameter.Value, true);
            }
        }
        /// <summary>
        /// Each value is capped at levelValue; for example, a parameter of 8 with levelValue 5 sets
        /// 5, while 3 stays 3.
        /// </summary>
        public void EquipOverridedByLevel(int levelValue)
        {
            foreach (var workbenchParameter in parameters)
            {
                int valueToSet = workbenchParameter.Value > levelValue ? levelValue : workbenchParameter.Value;
                ManagerSingleton<DataManager>.get.db.WorkbenchConfig.SetConfigValue(workbenchParameter.Key, valueToSet, true);
            }
        }

        public override void Init()
        {
            base.Init();
            // This runs after base.Init, so the nodes are initialised before the tree's unlocked
            // flag is read.
            isUnlocked = unlockCondition.IsUnlocked(workbenchID);

            Description.parameters = new System.Collections.Generic.List<string>();

            if (parameters.ContainsKey(WorkbenchParamKey.GamingStorageSpace))
            {
                Description.parameters.Add(parameters[WorkbenchParamKey.GamingStorageSpace].ToString());
            }
            if (parameters.ContainsKey(WorkbenchParamKey.ConsoleStorageSpace))
            {
                Description.parameters.Add(parameters[WorkbenchParamKey.ConsoleStorageSpace].ToString());
            }
        }

        public string GetRequirements()
        {
            return unlockCondition.GetRequirements();
        }

        public ResultCanBuySmth CanAffortIt()
        {
            return unlockCondition.CanAffortIt();
        }

        public void InstallWorkbench()
        {
            var allWorkbenches = ManagerSingleton<DataManager>.get.db.Inventory.FillData(x => x.space == InventorySpace.HomeSpace && x.type == InventoryItemType.Workbench, null);
            // Counts the workbench items in home space. At or above the house limit it shows an
            // error notification that expires one time unit later, and installs nothing.
            if (allWorkbenches.Count >= ManagerSingleton<DataManager>.get.house.GetNumWorkbenches())
            {
                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
                {
                    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
                    extra_data = string.Empty,
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral("_ui_housing_workbench_limit")
                }, true);

                return;
            }
            // Installing is allowed only in the Home_Basic scene; elsewhere an error notification
            // is shown.
            if (ManagerSingleton<SceneManager>.get != null && ManagerSingleton<SceneManager>.get.currentScene == SceneType.Home_Basic)
            {
                (ManagerSingleton<UIManager>.get.currentScreen as UISkills).DisableShortcuts();
                // Input paused here is restored only by WaitState, which starts after the prefab
                // has loaded and been moved.
                ManagerSingleton<InputManager>.get.PauseInputs();

                DB.Inventory.LoadItemPrefab(workbenchID, (item) =>
                {
                    ManagerSingleton<DataManager>.get.inventory.MoveFurnitureToHomeSpace(item, InventorySpace.WorkbenchUnused, -1, (inventory) =>
                    {
                        // The coroutine runs on the TimeManager because ScriptableObject has no
                        // StartCoroutine.
                        ManagerSingleton<TimeManager>.get.StartCoroutine(WaitState());
                    });
                });
            }
            else
            {
                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
                {
                    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1,
                    extra_data = string.Empty,
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral("_error_can_not_install_workbench")
                }, true);
            }
        }

        /// <summary>
        /// Checks once per frame until the current game state's name is GameStateHouseEdit, then
        /// restores input.
        /// </summary>
        IEnumerator WaitState()
        {
            while (ManagerSingleton<GameStateManager>.get.currentState.name.CompareTo("GameStateHouseEdit") != 0)
            {
                yield return null;
            }
            ManagerSingleton<InputManager>.get.RestoreInputs();
        }

        public bool TryUnlockTree()
        {
            // Equip runs only when the unlock succeeds. UpdateNodes always runs, re-initialising
            // the nodes and broadcasting a change unless the lock flag is set.
            isUnlocked = unlockCondition.TryUnlock(workbenchID);
            if (isUnlocked)
            {
                Equip();
            }
            UpdateNodes();
            return isUnlocked;
        }

        public void LoadBonuses()
        {
            // Each root is cast to WorkbenchNodeData, and only unlocked roots pass bonuses on to
            // their children.
            for (int i = 0; i < rootNodes.Length; i++)
            {

                WorkbenchNodeData node = rootNodes[i] as WorkbenchNodeData;
                node.ApplyBonus();
            }
        }
    }
}
