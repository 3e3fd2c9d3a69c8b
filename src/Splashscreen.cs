/*
 * Title-screen behaviour that tracks whether the player last used a gamepad or keyboard and mouse,
 * and writes that choice into GameSettings.CurrentController. When the TapClick action comes from
 * the device matching that mode, it loads the main menu once through Loader. It also holds
 * Addressables scene-loading helpers. LoadGameScene first checks, after Addressables
 * initialization, that some resource locator knows the key. A coroutine then loads the scene,
 * reports its progress and passes the resulting SceneInstance, or default on failure, to the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.InputSystem;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.ResourceProviders;
using TMPro;
using MelroTia;

public class Splashscreen : MonoBehaviour
{
    [SerializeField] GameSettings gameSettings;

    [NonSerialized] string currentController = string.Empty;
    private void Awake()
    {
        IsLoading = false;
        try
        {

            if (showFPS)
            {
                GameObject.Instantiate(FPSDisplay);
            }
            // With vSyncCount 2 the target becomes 120; with vSync off (0) it is 60.
            Application.targetFrameRate = 60 * (QualitySettings.vSyncCount > 0 ? QualitySettings.vSyncCount :  1);
            Debug.Log("targetFrameRate = " + Application.targetFrameRate + " :: vSyncCount = " + QualitySettings.vSyncCount);
        } catch(Exception ex)
        {
            Debug.LogError(" exception = " + ex);
        }
    }

    float currentTime = 0;
    float splashTime = 3f;
    Inputs inputs;

    public bool showFPS;
    public GameObject FPSDisplay;
    public TextMeshProUGUI pressText;

    void Start()
    {
    }

    bool IsLoading;
    void Update()
    {
        // Input detection runs only once Steam is initialized, or in the editor, and stops for
        // good once loading begins.
        if (SteamManager.Initialized || Application.isEditor)
        {

            if (IsLoading) return;

            // With a gamepad connected, any pressed gamepad button selects controller mode.
            // Otherwise a key press, a mouse click, or a mouse move of over 5 units on either axis
            // in one frame selects keyboard mode, and with no input the mode is kept. With no
            // gamepad present, the mode is reset to keyboard if it is not keyboard already.
            if (Gamepad.current != null) {

                // FOR CONTROLLERS
                if (AnyControllerButtonPress()) {
                    if (gameSettings != null) {
                        gameSettings.CurrentController = GameSettings.GameController.Controller;
                    }
                    currentController = Gamepad.current.displayName;
                } else if (Keyboard.current.anyKey.wasPressedThisFrame ||
                    Mouse.current.leftButton.wasPressedThisFrame ||
                    Mouse.current.rightButton.wasPressedThisFrame ||
                    Mathf.Abs(Mouse.current.delta.x.ReadValue()) > 5 ||
                    Mathf.Abs(Mouse.current.delta.y.ReadValue()) > 5) {

                    if (gameSettings != null) {
                        gameSettings.CurrentController = GameSettings.GameController.Keyboard;
                    }

                    currentController = string.Empty;
                }

            } else if(currentController != string.Empty || gameSettings.CurrentController != GameSettings.GameController.Keyboard) {

                // FOR KEYBOARD
                gameSettings.CurrentController = GameSettings.GameController.Keyboard;
                currentController = string.Empty;
            }
        }
    }

    bool AnyControllerButtonPress() {
        if(Gamepad.current != null) {
            foreach (InputControl control in Gamepad.current.allControls) {
                // Any ButtonControl among the gamepad's controls counts, and the scan returns on
                // the first pressed one.
                if(control is UnityEngine.InputSystem.Controls.ButtonControl && ((UnityEngine.InputSystem.Controls.ButtonControl)control).isPressed) {
                    return true;
                }
            }
        }

        return false;
    }

    void OnEnable()
    {
        try
        {
        inputs = new Inputs();
        inputs.UI.Enable();
        // The handler is attached to started, so it fires when the TapClick action begins.
        inputs.UI.TapClick.started += MoveToMainMenu;
        } catch (Exception ex)
        {
            Debug.LogError(" exception = " + ex);
        }
    }

    void MoveToMainMenu(InputAction.CallbackContext ex)
    {
        // A zero reading is ignored. In keyboard mode only events from the current keyboard pass,
        // so a mouse click does not start loading; in controller mode only the current gamepad
        // passes.
        if (Mathf.Abs(ex.ReadValue<float>()) > 0)
        {
            if (IsLoading) return;
            Debug.Log(gameSettings.CurrentController);
            if(gameSettings.CurrentController == GameSettings.GameController.Keyboard) {
                if (Keyboard.current == null) return;
                if (ex.control.device.deviceId != Keyboard.current.deviceId) return;
            } else if(gameSettings.CurrentController == GameSettings.GameController.Controller) {
                if (Gamepad.current == null) return;
                if (ex.control.device.deviceId != Gamepad.current.deviceId) return;
            }
            // Unsubscribing and setting IsLoading make the main menu load at most once.
            inputs.UI.TapClick.started -= MoveToMainMenu;
            IsLoading = true;

            {
                Loader.LoadMainMenu();
            }
        }
    }

    void OnDisable()
    {
        // Removing the handler again does nothing if MoveToMainMenu has already removed it.
        inputs.UI.TapClick.started -= MoveToMainMenu;
        inputs.UI.Disable();
        inputs.Dispose();
    }

    static void IsKeyValid<T>(object key, Action<bool> onAction)
    {
        // A null key reports false at once and synchronously; otherwise the answer arrives only
        // after Addressables initialization completes.
        if (key != null)
        {
            Addressables.InitializeAsync().Completed += (AsyncOperationHandle<IResourceLocator> operation) =>
            {
                if (operation.Status == AsyncOperationStatus.Succeeded)
                {
                    onAction?.Invoke(CheckKey<T>(key));
                }
                else
                {
                    Debug.LogError("Addressables cannot be initialized");
                    onAction?.Invoke(false);
                }
            };
        }
        else
        {
            onAction?.Invoke(false);
        }
    }

    static bool CheckKey<T>(object key)
    {
        foreach (IResourceLocator locator in Addressables.ResourceLocators)
        {
            // Returns true as soon as any registered locator maps the key to a location of type T.
            if (locator.Locate(key, typeof(T), out IList<IResourceLocation> locs))
            {
                return true;
            }
        }

        return false;
    }

    IEnumerator cLoadingScene(AssetReference reference, LoadSceneMode mode, bool activateOnLoad, Action<SceneInstance> onAction, Action<float> onProgress)
    {
        AsyncOperationHandle<SceneInstance> operationHandle = Addressables.LoadSceneAsync(reference.RuntimeKey, mode, activateOnLoad);

        // The progress loop runs to completion before the result is handed to onAction.
        yield return StartCoroutine(LoadingHandle(operationHandle, onProgress));

        HandleOperation(operationHandle, onAction);
    }

    static void HandleOperation<T>(AsyncOperationHandle<T> operation, Action<T> onAction)
    {
        if (operation.Status == AsyncOperationStatus.Succeeded)
        {
            onAction?.Invoke(operation.Result);
        }
        else
        {
            // On failure the callback receives default, which for SceneInstance is a default
            // struct value.
            onAction?.Invoke(default);
        }
    }

    static IEnumerator LoadingHandle<T>(AsyncOperationHandle<T> handle, Action<float> onProgress)
    {
        float progress = 0;
        // Progress 0 is always reported first. After that, PercentComplete is checked at each end
        // of frame and reported only when it changes, until the handle is done or has failed.
        onProgress?.Invoke(progress);
        do
        {
            yield return Yielder.EndOfFrame;
            if (Mathf.Abs(progress - handle.PercentComplete) > Mathf.Epsilon)
            {
                progress = handle.PercentComplete;
                onProgress?.Invoke(progress);
            }
        } while (!handle.IsDone && handle.Status != AsyncOperationStatus.Failed);
    }

    public void LoadGameScene(string assetKey, LoadSceneMode mode, bool activateOnLoad = false, Action<SceneInstance> onAction = null, Action<float> onProgress = null)
    {
        // With activateOnLoad left false, Addressables loads the scene without activating it. An
        // invalid key logs a warning and passes default to onAction.
        IsKeyValid<SceneInstance>(assetKey, (result) =>
        {
            if (result)
            {
                AssetReference reference = new AssetReference(assetKey);

                StartCoroutine(cLoadingScene(reference, mode, activateOnLoad, onAction, onProgress));

            }
            else
            {
                Debug.LogWarning(assetKey + " is not valid");
                onAction?.Invoke(default);
            }
        });
    }
}
