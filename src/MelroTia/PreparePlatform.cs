/*
 * Keeps one PreparePlatform component in the scene and runs platform start-up through it. Get
 * keeps the first instance it finds, destroys the game objects of any others, or creates a new
 * GameObject when none exists. Init starts SteamHelper and sets IsCompleted and raises OnComplete
 * at the end of the frame. A caller that subscribes after that point has to check IsCompleted.
 */
using System;
using UnityEngine;

namespace MelroTia
{
public class PreparePlatform : MonoBehaviour, IPreparePlatform
{
    private static PreparePlatform _instance;
    private static readonly object _lock = new object();
    private static bool _isQuitting = false;

    public static PreparePlatform Get
    {
        get
        {
            // Returns null once OnApplicationQuit has run or outside play mode, so a late call
            // during shutdown does not create a new object.
            if (_isQuitting || !Application.isPlaying)
            {
                Debug.Log($"PreparePlatform: No instance will be returned because the application is quitting");
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    PreparePlatform[] instances = FindObjectsOfType<PreparePlatform>();
                    if (instances.Length == 0)
                    {
                        Debug.Log($"PreparePlatform: New instance will be created");
                        var singletonObject = new GameObject();
                        _instance = singletonObject.AddComponent<PreparePlatform>();
                        _instance.name = "PreparePlatform";
                    }
                    else
                    {
                        for (int i = 1; i < instances.Length; i++)
                        {
                            Destroy(instances[i].gameObject);
                        }

                        _instance = instances[0];
                    }
                }
            }

            return _instance;
        }
    }

    private void OnApplicationQuit()
    {
        _isQuitting = true;
    }

    public bool IsCompleted { get; private set; }
    public Action OnComplete { get; set; }

    public virtual void Init()
    {
        SteamHelper.Init();
        StartCoroutine(Finish());
    }

    private System.Collections.IEnumerator Finish()
    {
        // Completion waits for the end of the frame, so OnComplete does not fire inside the Init
        // call.
        yield return Yielder.EndOfFrame;
        IsCompleted = true;
        OnComplete?.Invoke();
    }
}
}
