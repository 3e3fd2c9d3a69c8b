/*
 * Instantiates a serialized list of manager prefabs as children of this persistent object and
 * drives them through two asynchronous phases: Initialize (or Reinit), then FinishInit. Each
 * manager's completion callback advances to the next manager. The loading UI shows the first phase
 * as 0–0.5 progress and the second as 0.5–1. A coroutine then hands the spawned player to the
 * camera, fires OnInitialized, waits for subscribers to detach, and hides the loading screen. Once
 * initialized, each frame's Update is forwarded to every manager, and a later duplicate defers to
 * the first instance by triggering its Reinit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelroTia;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main module loader
/// </summary>
[RequireComponent(typeof(CoroutineController))]
public class NorsatixController : MonoBehaviour
{

    /// <summary>
    /// Assigned by the first Awake; later copies destroy themselves and reuse this one.
    /// </summary>
    public static NorsatixController Instance;

    [SerializeField]
    private List<ManagerBase> managers;
    /// <summary>
    /// Runtime clones created in CustomAwake; the phase chains index into this list.
    /// </summary>
    private List<ManagerBase> managersInstance;

    public static bool IsLoading = true;
    /// <summary>
    /// When set, the running phase jumps to its end; FinishSetupImpl clears it again.
    /// </summary>
    public static bool IsCanceledLoading { get; set; } = false;

    private bool _isInitialized = false;
    public bool IsInitialized => _isInitialized;

    public event Action OnInitialized;

    /// <summary>
    /// Managers run one at a time, because each Initialize callback starts the next index. With 4
    /// managers, index 2 reports 2*0.5/4 = 0.25 progress.
    /// </summary>
    private void NextInitialize(int index)
    {
        if (index < managersInstance.Count)
        {
            if (IsCanceledLoading)
            {
                // Passing Count falls through to the else branch, so FinishInit still starts,
                // though it also skips ahead while cancelled.
                NextInitialize(managersInstance.Count);
                return;
            }
            
            UILoading.Get.SetMaxProgress(((index * 0.5f) / managersInstance.Count));
            managersInstance[index].Initialize(() =>
            {
                NextInitialize(++index);
            });
        }
        else
        {
            NextFinishInit(0);
        }
    }

    private void NextReinitialize(int index)
    {
        if (index < managersInstance.Count)
        {
            if (IsCanceledLoading)
            {
                NextReinitialize(managersInstance.Count);
                return;
            }
            UILoading.Get.SetMaxProgress(((index * 0.5f) / managersInstance.Count));
            managersInstance[index].Reinit(() =>
            {
                NextReinitialize(++index);
            });
        }
        else
        {
            NextFinishInit(0);
        }
    }

    private void NextFinishInit(int index)
    {
        if (index < managersInstance.Count)
        {
            if (IsCanceledLoading)
            {
                NextFinishInit(managersInstance.Count);
                return;
            }
            // This is the second half of the bar: with 4 managers, index 2 reports 0.5 + 0.25 =
            // 0.75.
            UILoading.Get.SetMaxProgress(0.5f + ((index * 0.5f) / managersInstance.Count));
            managersInstance[index].FinishInit(() =>
            {
                NextFinishInit(++index);
            });
        }
        else
        {
            StartCoroutine(cFinishSetup());
        }
    }


    private IEnumerator cFinishSetup()
    {
        yield return Yielder.Seconds(0.1f, "NorsatixController");

        if(CameraManager.get != null && SpawnerManager.get != null && SpawnerManager.get.Player != null)
        {
            CameraManager.get.SetPlayerObject(SpawnerManager.get.Player);
        }

        yield return Yielder.Seconds(0.5f, "NorsatixController");
        // On cancellation, subscribers are not invoked. A false result means the callbacks ran, so
        // this polls every 0.1 s until OnInitialized becomes null or 30 s pass.
        if (!FinishSetupImpl(!IsCanceledLoading))
        {
            var startTime = Time.realtimeSinceStartup;
            do
            {
                yield return Yielder.Seconds(0.1f, "NorsatixController");
            } while (OnInitialized != null && Time.realtimeSinceStartup - startTime <= 30);
            var endTime = Time.realtimeSinceStartup;
            if (OnInitialized != null)
            {
                // Any subscriber still attached after the wait is logged by target and method
                // name.
                Delegate[] pendingCallbacks = OnInitialized.GetInvocationList();
                string txtCallbacks = $"NOT INITIALIZED :: Pending initializations = {pendingCallbacks.Length}";
                for (int i = 0; i < pendingCallbacks.Length; i++)
                {
                    txtCallbacks += $"\n{(pendingCallbacks[i].Target != null ? pendingCallbacks[i].Target.ToString() : "NULL")} :: {pendingCallbacks[i].Method.Name}";
                }
                Debug.LogError(txtCallbacks);
            }
            else
            {
                Debug.Log($"Initialized = {OnInitialized == null} :: Duration = {endTime - startTime}");
            }
        }
        else
        {
            Debug.Log("Initialized successfully");
        }
        UILoading.Get.FinishAndHideLoading(null);
    }

    private bool FinishSetupImpl(bool completeCallback)
    {
        // The flags are set before the callbacks so subscribers already see IsInitialized as true.
        _isInitialized = true;
        IsLoading = false;
        IsCanceledLoading = false;

        if (completeCallback && OnInitialized != null && OnInitialized.GetInvocationList().Length > 0)
        {
            try
            {
                OnInitialized?.Invoke();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
            // False tells cFinishSetup that callbacks ran and it should wait for them to
            // unsubscribe.
            return false;
        }
        return true;
    }


    private void CustomAwake()
    {
        managersInstance = new List<ManagerBase>();

        foreach (var manager in managers)
        {
            // Parenting the clones to this object makes them share its DontDestroyOnLoad lifetime.
            managersInstance.Add(Instantiate(manager, transform));
        }

        IsLoading = true;
        // The initialization chain only starts once the loading screen reports it is shown.
        UILoading.Get.Show(true, () => { NextInitialize(0); });
    }

    private void Awake()
    {
        if (Instance != null)
        {
            // The duplicate's OnDestroy does nothing, because its _isInitialized field is still
            // false.
            Destroy(gameObject);
            Instance.Reinit();
            return;
        }
        
        DontDestroyOnLoad(gameObject);

        Instance = this;
        _isInitialized = false;
        SettingsManager.GameSettings.UpdateGraphics();
        CustomAwake();
    }

    public void MarkAsDestroyable()
    {
        if (UIManager.get != null)
        {
            UIManager.get.MarkAsDestroyable();
            // Moving the object into the active scene removes its persistence, so it is unloaded
            // with that scene.
            SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
        }
    }

    public void Reinit()
    {
        IsLoading = true;
        _isInitialized = false;
        UILoading.Get.Show(true, () => { NextReinitialize(0); });
    }

    private void OnDestroy()
    {
        // Teardown is skipped for duplicates and for instances destroyed before setup completed.
        if (!_isInitialized)
            return;

        managersInstance.ForEach((m) =>
        {
            try
            {
                m.EndManager();
                m.StopAllCoroutines();
            }
            catch (Exception ex)
            {
                Debug.LogError("EndManager - " + m.name + " " + ex.GetType().Name + ": " + ex);
            }
        });

        // The pool is purged only after every manager has been ended.
        ScriptableObjectsPool.Purge();
    }

    private float deltaTime;

    private void Update()
    {
        if (_isInitialized)
        {
            // Read once per frame so every manager receives the same delta.
            deltaTime = Time.deltaTime;

            for (int i = 0; i < managersInstance.Count; i++)
            {
                if (managersInstance[i] != null)
                {
                    try
                    {
                        managersInstance[i].OnUpdate(deltaTime);
                    }
                    catch (Exception ex)
                    {
                        // An exception from one manager is logged without stopping updates to the
                        // rest.
                        Debug.LogError($"{nameof(ManagerBase.OnUpdate)} - {managersInstance[i].name} {(ex != null ? ex.GetType().Name : "NULL")}: {ex}");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts the serialized prefab list, not the instantiated clones.
    /// </summary>
    public int ManagersCount => managers.Count;
}
