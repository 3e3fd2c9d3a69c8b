/*
 * Provides a per-type singleton that records in the database how many times each presence has been
 * viewed. Get finds or creates the single component instance under a lock; ActivatePresence checks
 * the static presence row and its repeatable flag before counting a view.
 */
using System;
using UnityEngine;
using DB;

public abstract class PresenceManagerBase<T> : MonoBehaviour, IPresenceManager where T : PresenceManagerBase<T>
{
    private static T _instance;
    private static object _lock = new object();

    public static IPresenceManager Get
    {
        get
        {
            lock (_lock)
            {
                // When several instances exist, the first is kept and the others' GameObjects are
                // destroyed; when none exist, one is created on a new GameObject that persists
                // across scene loads.
                if (_instance == null)
                {
                    T[] instances = FindObjectsOfType<T>();
                    if (instances.Length > 0)
                    {
                        for (int i = 1; i < instances.Length; i++)
                            Destroy(instances[i].gameObject);
                        _instance = instances[0];
                    }
                    else
                    {
                        GameObject singleton = new GameObject("Singleton<" + typeof(T).Name + ">");
                        _instance = singleton.AddComponent<T>();
                        DontDestroyOnLoad(_instance.gameObject);
                    }
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// Returns true only after counting a view. A missing static row logs an error, and an already
    /// seen non-repeatable presence is refused, both saving nothing; e.g. non-repeatable with
    /// num_viewed 0 becomes 1 and returns true, and the next call returns false.
    /// </summary>
    public virtual bool ActivatePresence(PresenceID id) {
        if (ManagerSingleton<DataManager>.get != null) {
            PresencesData data = ManagerSingleton<DataManager>.get.db.PresencesData.GetByPresence_Viewed(id);
            if (data == null) {
                data = new PresencesData();
            }
            data.presence_viewed = id;

            Presences staticData = ManagerSingleton<DataManager>.get.db.Presences.GetByID(id);
            if(staticData == null) {
                Debug.LogError("Presence with " + id + " is null in static table");
                return false;
            }                

            if(!staticData.repeatable && data.num_viewed > 0) {
                Debug.Log("Presence with " + id + " is not repeatable");
                return false;
            }

            data.num_viewed++;
            ManagerSingleton<DataManager>.get.db.PresencesData.Save(data);

            Debug.Log("Presence with " + id + " viewed " + data.num_viewed + " times");
            return true;
        } else {
            Debug.LogError("DataManager is null");
        }
        return false;
    }

    public virtual void Initialize(Action onComplete) {
        onComplete?.Invoke();
    }
}
