/*
 * Holds named references for timelines and exposes methods that play result animations and drive
 * two Cinemachine zoom sequences. ZoomInScreen and ZoomInPlayer share one list of durations,
 * filled by SetZoomDuration, and one index that advances on every zoom call, so durations must be
 * added in the order the zooms run. ZoomInScreen's setup call finds the monitor whose settings
 * both zooms read, and ZoomInPlayer does nothing until it is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class TimelineReferences : MonoBehaviour
{
    [Tooltip("Order ascending")]
    public List<TimelineAsset> timelines = new List<TimelineAsset>();

    public StringObjectDictionary refs;
    public SignalReceiver signalReceiver;

    private MonitorScreen monitor;

    /// <summary>
    /// Flips on every screen zoom, so the first, third and later odd-numbered calls redo the setup
    /// and the calls between them continue the zoom.
    /// </summary>
    private bool init = true;
    private int currentZoomIndex;

    private bool zoomPlayerIn = true;

    private List<float> zoomTimeDuration = new List<float>();
    
    public void PlayAnimation(string anim)
    {
        ManagerSingleton<PlayerManager>.get.animator.CrossFadeInFixedTime(anim, 0.3f);
        // The first matching substring wins, so a name containing both "Good" and "Bad" plays the
        // good sound, and names containing none of the three play no sound.
        if (anim.Contains("Good"))
        {
            ManagerSingleton<SoundManager>.get.PlaySound("video_result_good", 0f, 1f);
        }
        else if (anim.Contains("Normal"))
        {
            ManagerSingleton<SoundManager>.get.PlaySound("video_result_normal", 0f, 1f);
        }
        else if (anim.Contains("Bad"))         {
            ManagerSingleton<SoundManager>.get.PlaySound("video_result_bad", 0f, 1f);
        }
    }

    public void ZoomInScreen()
    {
        if (refs.Contains("CamLookScreen"))
        {
            CinemachineVirtualCamera virtualCamera = refs["CamLookScreen"] as CinemachineVirtualCamera;

            if (init)
            {
                currentZoomIndex = 0;
                if (ManagerSingleton<GameStateManager>.get.GetGameState<GameStateVideoEditionResult>("GameStateVideoEditionResult").screenID == MonitorScreenID.VideoPostPro)
                {
                    monitor = HouseEditor.Instance.GetCurrentWorkbenchPart(InventoryItemType.PostVideo).GetComponentInChildren<MonitorScreen>();
                }
                else
                {
                    monitor = HouseEditor.Instance.GetCurrentWorkbenchPart(InventoryItemType.Monitor).GetComponent<MonitorScreen>();
                }
                
                if (monitor == null)
                {
                    return;
                }
                
                virtualCamera.m_Lens.FieldOfView = monitor.initialFOV;

                // Position and rotation are captured before the monitor offsets are added, and a
                // coroutine puts them back once the game state reports idle outside the heart
                // scene.
                Vector3 initialPosition = virtualCamera.transform.position;
                Quaternion initialRotation = virtualCamera.transform.rotation;
                NorsatixController.Instance.StartCoroutine(Utils.DelayedFunctionWaitForIdle(()=>
                {
                    virtualCamera.transform.position = initialPosition;
                    virtualCamera.transform.rotation = initialRotation;
                }));
                virtualCamera.transform.position += monitor.cameraPositionOffset;
                virtualCamera.transform.rotation *= Quaternion.Euler(monitor.cameraRotationOffset.x, monitor.cameraRotationOffset.y, monitor.cameraRotationOffset.z);
            }

            if (monitor == null)
            {
                return;
            }
            
            float FOV = virtualCamera.m_Lens.FieldOfView;
            // FOV is a local copy driven by the tween, and OnUpdate writes it to the lens on each
            // step. Each call moves by half the initial-to-final span, so two calls cover it:
            // initialFOV 60 and finalFOV 30 give 60 to 45, then 45 to 30.
            DOTween.To(() => FOV, x => FOV = x, FOV + (monitor.finalFOV - monitor.initialFOV) * 0.5f, zoomTimeDuration[currentZoomIndex]).SetEase(Ease.Linear).OnUpdate(() =>
            {
                virtualCamera.m_Lens.FieldOfView = FOV;
            });

            init = !init;

            currentZoomIndex ++;
        }
    }

    public void ZoomInPlayer()
    {
        if (monitor == null)
        {
            return;
        }

        if (refs.Contains("CamLookPlayer"))
        {
            CinemachineVirtualCamera virtualCamera = refs["CamLookPlayer"] as CinemachineVirtualCamera;

            if (zoomPlayerIn)
            {
                // Inward zooms restart from startFOV and tween to endFOV, while the following call
                // tweens toward returnFOV from wherever the lens is.
                virtualCamera.m_Lens.FieldOfView = monitor.startFOV;
            }
            
            float FOV = virtualCamera.m_Lens.FieldOfView;
            DOTween.To(() => FOV, x => FOV = x, zoomPlayerIn? monitor.endFOV : monitor.returnFOV, zoomTimeDuration[currentZoomIndex]).SetEase(Ease.Linear).OnUpdate(() =>
            {
                virtualCamera.m_Lens.FieldOfView = FOV;
            });

            zoomPlayerIn = !zoomPlayerIn;

            currentZoomIndex ++;

            // The outward player zoom ends the sequence, so the durations are cleared for the next
            // one. currentZoomIndex is reset only by the next ZoomInScreen setup call.
            if (zoomPlayerIn)
            {
                zoomTimeDuration.Clear();
            }
        }
    }

    public void SetZoomDuration(float duration)
    {
        zoomTimeDuration.Add(duration);
    }
}
