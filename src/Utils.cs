/*
 * Static helpers for scene geometry, enum parsing, delayed callbacks, simulated clicks and texture
 * resampling. The geometry helpers merge the bounds of every renderer under an object. The delay
 * helpers are coroutines the caller must start. The texture helpers run a job over raw pixel
 * arrays and hand the finished texture to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using MelroTia;

public class Utils
{
    // Position of the entire hierarchy from a given object
    public static Vector3 GetHierachyCenter(GameObject o)
    {
        var center = o.transform.position;
        UnityEngine.Renderer[] renderers = o.GetComponentsInChildren<UnityEngine.Renderer>();

        // With no renderers, the center falls back to the object's own transform position.
        if (renderers.Length > 0)
        {
            // Seeding from the first renderer keeps a default zero-size bounds at the origin from
            // being merged in.
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            center = bounds.center;
        }

        return center;
    }
    
    public static Vector3 GetBoundsSize(GameObject o)
    {
        UnityEngine.Renderer[] renderers = o.GetComponentsInChildren<UnityEngine.Renderer>();

        if (renderers.Length > 0)
        {
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            return bounds.size;
        }
        // Unlike the position helpers, having no renderers yields a zero size.
        return Vector3.zero;
    }
    
    // Position of the Top part of the entire hierarchy from a given object
    public static Vector3 GetHierachyTop(GameObject o)
    {
        var center = o.transform.position;
        UnityEngine.Renderer[] renderers = o.GetComponentsInChildren<UnityEngine.Renderer>();

        if (renderers.Length > 0)
        {
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            center = bounds.center;
            // Keeps the merged x and z center but lifts y to the highest point, so bounds spanning
            // y 0 to 2 give y 2.
            center.y = bounds.max.y;
        }

        return center;
    }
    
    public static T EnumParse<T>(string value)
    {
        // Enum.Parse is case-sensitive in this overload and throws for names not defined in T.
        return (T)Enum.Parse(typeof(T), value);
    }

    public static IEnumerator DelayedFunction(Action callback, float delay = 0f)
    {
        // A zero or negative delay still waits until end of frame, so the callback never runs
        // inside the StartCoroutine call.
        if (delay > 0f)
        {
            yield return Yielder.Seconds(delay, "Utils");
        }
        else
        {
            yield return Yielder.EndOfFrame;
        }

        callback();
    }

    public static IEnumerator DelayedFunctionWaitForIdle(Action callback, float delay = 0f)
    {
        // Polls each frame until the state is idle and outside the heart scene. A missing
        // GameStateManager ends the wait at once.
        while (ManagerSingleton<GameStateManager>.get != null && (!ManagerSingleton<GameStateManager>.get.IsInIdleState || ManagerSingleton<GameStateManager>.get.IsInHeartScene))
        {
            yield return null;
        }
        
        if (delay > 0f)
        {
            yield return Yielder.Seconds(delay, "Utils");
        }

        // Checked again because the state may have left idle during the delay.
        while (ManagerSingleton<GameStateManager>.get != null && (!ManagerSingleton<GameStateManager>.get.IsInIdleState || ManagerSingleton<GameStateManager>.get.IsInHeartScene))
        {
            yield return null;
        }
        
        callback();
    }

    public static IEnumerator DelayedFunction(Action<float> callback, float callbackParam ,float delay = 0f)
    {
        if (delay > 0f)
        {
            yield return Yielder.Seconds(delay, "Utils");
        }
        else
        {
            yield return Yielder.EndOfFrame;
        }

        callback(callbackParam);
    }
    
    /// <summary>
    /// Dispatches a synthetic pointer click to the first click handler found walking up from go.
    /// Nothing happens without a target or an EventSystem.
    /// </summary>
    public static void ItemClick(GameObject go)
    {
        if (go != null && EventSystem.current != null)
            ExecuteEvents.ExecuteHierarchy(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }
    
    public static IEnumerator ScaleTexture(Texture2D source,int targetWidth,int targetHeight, Action<Texture2D> onCompleted)
    {
        var result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);

        // Both arrays are views of the textures' own pixel memory, read as Color32, and the job
        // writes straight into the result's buffer.
        var sourceColors = source.GetRawTextureData<Color32>();
        var resultColors = result.GetRawTextureData<Color32>();

        var calculate_job = new ScaleTextureJob()
        {
            source = sourceColors,
            result = resultColors,
            srcWidth = source.width,
            srcHeight = source.height,
            resWidth = result.width,
            resHeight = result.height
        };
        yield return null;
        var HandleJob = calculate_job.Schedule();
        // Completion is polled every 0.1 seconds rather than each frame, so the callback can
        // arrive up to that long after the job finishes.
        while (!HandleJob.IsCompleted)
        {
            yield return Yielder.Seconds(0.1f, "Utils");
        }

        // Complete must run before the main thread touches resultColors again, and Apply then
        // uploads the pixels to the GPU.
        HandleJob.Complete();
        result.SetPixelData(resultColors, 0);
        result.Apply();
        onCompleted(result);
    }
    
    public static IEnumerator ZoomTexture(Texture2D source,int targetWidth,int targetHeight, float offsetXUnit, float offsetYUnit, Action<Texture2D> onCompleted)
    {
        var result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);

        var sourceColors = source.GetRawTextureData<Color32>();
        var resultColors = result.GetRawTextureData<Color32>();

        var calculate_job = new ZoomTextureJob()
        {
            source = sourceColors,
            result = resultColors,
            srcWidth = source.width,
            srcHeight = source.height,
            resWidth = result.width,
            resHeight = result.height,
            offsetXUnit = offsetXUnit,
            offsetYUnit = offsetYUnit,
        };
        // Same flow as ScaleTexture, with the two offsets passed on to ZoomTextureJob.
        yield return null;
        var HandleJob = calculate_job.Schedule();
        while (!HandleJob.IsCompleted)
        {
            yield return Yielder.Seconds(0.1f, "Utils");
        }

        HandleJob.Complete();
        result.SetPixelData(resultColors, 0);
        result.Apply();
        onCompleted(result);
    }
}
