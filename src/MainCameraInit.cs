/*
 * Caches the camera, stacks the UI manager's camera onto it during initialization, and letterboxes
 * the viewport when the saved resolution is narrower than 16:10.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class MainCameraInit : NorsatixInitializer
{
    private Camera _camera;

    protected void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    protected override void InitImpl()
    {
        if (_camera != null)
        {
            var cameraData = _camera.GetUniversalAdditionalCameraData();
            if (cameraData != null && ManagerSingleton<UIManager>.get != null)
            {
                // The UI camera renders on top of this base camera through the URP camera stack.
                cameraData.cameraStack.Add(ManagerSingleton<UIManager>.get.uiCamera);
            }
        }
    }

    protected void OnEnable()
    {
        if (_camera == null)
        {
            return;
        }

        var settings = SettingsManager.GameSettings;
        if (settings != null)
        {
            var resolution = GetMainResolution(settings);
            // Multiplying by 1f forces float division, so a 1280x1024 resolution gives an aspect
            // of 1.25 rather than 1.
            var aspect = resolution.width * 1f / resolution.height;
            var ratio = 1.6f;
            if (aspect < ratio)
            {
                // For an aspect of 1.25, the height becomes 1.25/1.6 = 0.78125 of the screen,
                // centred with y = (1 - 0.78125) / 2 = 0.109375.
                var scaleHeight = aspect / ratio;
                var rect        = _camera.rect;
                rect.width = 1;
                rect.height = scaleHeight;
                rect.x = 0;
                rect.y = (1 - scaleHeight) * 0.5f;
                _camera.rect = rect;
            }
        }
        else
        {
            Debug.LogError("No loaded GameSettings");
        }
    }

    private static Resolution GetMainResolution(MelroTia.GameSettings settings)
    {
        return settings.CurrentSavedResolution;
    }
}
