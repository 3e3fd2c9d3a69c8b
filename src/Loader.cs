/*
 * Boots the game controller and switches to the main menu scene through Addressables. Awake spawns
 * the controller prefab from Resources. LoadMainMenu shows the loading screen and, in its
 * callback, destroys the current controller. It then initializes Addressables, checks that the
 * menu scene key exists, and loads that scene as the only one. Each branch, failure or success,
 * invokes onComplete exactly once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using MelroTia.UI;

public class Loader : MonoBehaviour
{
    private const string KEY_MENU_SCENE = "Scenes/MainMenu";
    
    private void Awake()
    {
        // The controller is spawned only if the Resources asset exists; otherwise nothing happens.
        GameObject prefabLoader = Resources.Load<GameObject>("NorsatixController");
        if (prefabLoader != null)
        {
            Instantiate(prefabLoader, Vector3.zero, Quaternion.identity);
        }
    }
    
    public static void LoadMainMenu(Action onComplete = null)
    {
        // The teardown and scene load run inside the callback passed to the loading screen's Show.
        UILoading.Get.Show(true, () =>
        {
            if (NorsatixController.Instance != null)
            {
                // Marked before Destroy; both steps are skipped when no controller instance
                // exists.
                NorsatixController.Instance.MarkAsDestroyable();
                Destroy(NorsatixController.Instance.gameObject);
            }
            
            InitializeMainMenu(onComplete);
        });
    }

    /// <summary>
    /// True as soon as any registered locator resolves the key for type T; InitializeMainMenu calls
    /// it only after Addressables initialized successfully.
    /// </summary>
    public static bool ExistsKey<T>(object key)
    {
        foreach (IResourceLocator resourceLocator in Addressables.ResourceLocators)
        {
            IList<IResourceLocation> locations;
            if (resourceLocator.Locate(key, typeof(T), out locations))
            {
                return true;
            }
        }
        
        return false;
    }
    
    private static void InitializeMainMenu(Action onComplete = null)
    {
        Addressables.InitializeAsync().Completed += opInit =>
        {
            if (opInit.Status != AsyncOperationStatus.Succeeded)
            {
                string exception = "Addressables cannot be initialized";
                // Failures log the reason and still call onComplete, so the caller gets the
                // callback on failure too.
                if (opInit.OperationException != null) exception += " :: " + opInit.OperationException;
                Debug.LogError(exception);
                if (onComplete != null) onComplete();
                return;
            }

            if (!ExistsKey<SceneInstance>(KEY_MENU_SCENE))
            {
                Debug.LogError("No exists SceneInstance for key = " + KEY_MENU_SCENE);
                if (onComplete != null) onComplete();
                return;
            }
            
            InitializeScene(onComplete);
        };
    }
    
    private static void InitializeScene(Action onComplete = null)
    {
        // Single mode replaces all currently loaded scenes with the menu.
        Addressables.LoadSceneAsync(KEY_MENU_SCENE, LoadSceneMode.Single).Completed += opLoad =>
        {
            if (opLoad.Status != AsyncOperationStatus.Succeeded)
            {
                string exception = "SceneInstance with key = " + KEY_MENU_SCENE + " cannot be loaded";
                if (opLoad.OperationException != null) exception += " :: " + opLoad.OperationException;
                Debug.LogError(exception);
                if (onComplete != null) onComplete();
                return;
            }

            if (onComplete != null) onComplete();
        };
    }
}
