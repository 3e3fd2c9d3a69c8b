/*
 * Runs one shared camera that renders a character or drone view into a RenderTexture. Each Enable
 * method activates this object, points the camera at the matching texture and culling mask, and
 * turns on exactly one of the five camera child objects while turning off the other four.
 * DisableSteadyCam hides the whole rig.
 */
using DG.Tweening;
using UnityEngine;

public class SteadyCamController : MonoBehaviour
{
    public SetSceneLight lightScript;
    [SerializeField] GameObject cameraFullBody;
    [SerializeField] GameObject cameraFullBodyCreation;
    [SerializeField] GameObject cameraCloseUp;
    [SerializeField] GameObject cameraPortrait;
    [SerializeField] GameObject cameraDrone;
    [SerializeField] public Transform Anchor;
    public Transform DroneAnchor;
    [SerializeField] public Camera cam;

    [SerializeField] private RenderTexture _characterTexture;
    [SerializeField] private RenderTexture _dronTexture;
    [SerializeField] private LayerMask _characterMask;
    [SerializeField] private LayerMask _dronMask;
    /// <summary>
    /// Starts hidden, so nothing renders until one of the Enable methods is called.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Overrides the camera's aspect, which keeps the render from stretching when the target
    /// texture's shape differs from the screen.
    /// </summary>
    public void SetCamAspect(float aspect)
    {
        cam.aspect = aspect;
    }
    /// <summary>
    /// The full body, close-up, portrait and creation views all share _characterTexture and
    /// _characterMask and differ only in which child object is active.
    /// </summary>
    public void EnableFullBody()
    {
        gameObject.SetActive(true);
        cam.targetTexture = _characterTexture;
        cam.cullingMask = _characterMask;
        cameraFullBody.SetActive(true);
        cameraCloseUp.SetActive(false);
        cameraPortrait.SetActive(false);
        cameraFullBodyCreation.SetActive(false);
        cameraDrone.SetActive(false);
    }

    public void EnableCloseUp()
    {
        gameObject.SetActive(true);
        cam.targetTexture = _characterTexture;
        cam.cullingMask = _characterMask;
        cameraFullBody.SetActive(false);
        cameraCloseUp.SetActive(true);
        cameraPortrait.SetActive(false);
        cameraFullBodyCreation.SetActive(false);
        cameraDrone.SetActive(false);
    }

    public void EnablePortrait()
    {
        gameObject.SetActive(true);
        cam.targetTexture = _characterTexture;
        cam.cullingMask = _characterMask;
        cameraFullBody.SetActive(false);
        cameraCloseUp.SetActive(false);
        cameraPortrait.SetActive(true);
        cameraFullBodyCreation.SetActive(false);
        cameraDrone.SetActive(false);
    }

    public void EnableFullBodyCreation()
    {
        gameObject.SetActive(true);
        cam.targetTexture = _characterTexture;
        cam.cullingMask = _characterMask;
        cameraFullBody.SetActive(false);
        cameraCloseUp.SetActive(false);
        cameraPortrait.SetActive(false);
        cameraFullBodyCreation.SetActive(true);
        cameraDrone.SetActive(false);
    }

    /// <summary>
    /// The only view that renders into _dronTexture with _dronMask; switching back to a character
    /// view restores the character texture and mask.
    /// </summary>
    public void EnableDrone()
    {
        gameObject.SetActive(true);
        cam.targetTexture = _dronTexture;
        cam.cullingMask = _dronMask;
        cameraFullBody.SetActive(false);
        cameraCloseUp.SetActive(false);
        cameraPortrait.SetActive(false);
        cameraFullBodyCreation.SetActive(false);
        cameraDrone.SetActive(true);
    }

    /// <summary>
    /// The active child object and texture assignment are left as they are; the next Enable call
    /// overwrites them.
    /// </summary>
    public void DisableSteadyCam()
    {
        gameObject.SetActive(false);
    }
}
