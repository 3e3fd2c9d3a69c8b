/*
 * Shows a 3D character model behind a RawImage and can capture a portrait of it as a texture. The
 * model is spawned under the anchor of a SteadyCamController rig parked far from the scene. Init
 * chooses the player model by sex or a story NPC's body, reusing cached NPC instances per
 * YoutuberID but rebuilding the player model on every call. CapturePortrait only arms a flag;
 * FixedUpdate then renders once and hands a 256x256 copy to the callback.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterRawImage : MonoBehaviour
{
    [Header("Player Image")]
    [SerializeField]
    private RawImage m_rawImagePlayer;
    [SerializeField]
    private SteadyCamController m_steadyCamController_prefab;

    [SerializeField]
    private float changeLightDelay;

    [SerializeField]
    private float rotationSpeed;

    [Header("--Body Animation--")]

    [SerializeField]
    private AnimationDefinition playerAnimation;

    [Header("--Face Animation--")]
    [SerializeField]
    private AnimationDefinition playerFaceAnimation;

    [Space]
    [SerializeField]
    private Material m_silouteMaterial;

    private SteadyCamController steadyCam;

    [HideInInspector]
    public PlayerCustomizer customizer;

    private GameObject character;

    /// <summary>
    /// Holds NPC instances created by Init. They are kept inactive when not shown, so switching
    /// back reuses them instead of instantiating again. Player models are never stored here.
    /// </summary>
    private readonly Dictionary<YoutuberID, GameObject> charactersCache = new Dictionary<YoutuberID, GameObject>();

    private bool enableRotationControl = false;

    private Animator playerAnimator;
    public Animator PlayerAnimator
    {
        get => playerAnimator;
    }

    /// <summary>
    /// Set by CapturePortrait's delayed function. FixedUpdate clears it after one capture, and
    /// Update skips rotation while it is set.
    /// </summary>
    private bool capturingImage;

    private System.Action<Texture2D> afterCaptureAction;

    private Vector2 mobileOrbitRotation = Vector2.zero;

    void Awake()
    {
    }

    public void CapturePortrait(System.Action<Texture2D> onFinish)
    {
        enableRotationControl = false;
        m_rawImagePlayer.enabled = false;
        SetPortrait();
        // Forces a fixed 180-degree yaw, which discards any orbit rotation applied in Update.
        character.transform.rotation = Quaternion.Euler(Vector3.up * 180);

        if (playerAnimator != null && playerAnimation != null)
        {
            this.playerAnimator.Play("Grounded", -1, 0);
        }


        afterCaptureAction = onFinish;
        // The flag is set through Utils.DelayedFunction rather than directly, and the rendering
        // happens in FixedUpdate once the flag is true.
        StartCoroutine(Utils.DelayedFunction(() => capturingImage = true, 0f));
    }



    //Change the animation to the selected character
    private void ReplaceAnim(ESex sex)
    {
        if (playerAnimator != null && playerAnimation != null)
        {
            playerAnimation.ReplaceAnimatorAndPlay(playerAnimator, sex);
        }
    }

    private void PlayMenuAnimation()
    {
        if (this.playerAnimator != null && this.playerAnimation != null)
        {
            this.playerAnimator.Play(this.playerAnimation.animation, -1, 0);
        }
    }

    public void PlayFacialAnimation()
    {
        var fa = this.playerAnimator.GetComponentInChildren<FacialAnimation>();
        if (fa)
        {
            fa.FaceAnimator.Play(playerFaceAnimation.animation, -1, 0);
        }
    }

    public void ActiveImage(bool active)
    {
        m_rawImagePlayer.gameObject.SetActive(active);
        if (active)
        {
            PlayMenuAnimation();
        }
    }

    public void Init(YoutuberID youtuber, ESex sex = ESex.Female, bool rotationControl = false, bool activeImage = true)
    {
        ActiveImage(false);
        enableRotationControl = rotationControl;

        // The current player model is deactivated if it belongs to the cache and destroyed
        // otherwise, because a new player model is created further down.
        if (youtuber == YoutuberID.you && character != null)
        {
            if (charactersCache.ContainsValue(character))
            {
                character.SetActive(false);
            }
            else
            {
                Destroy(character);
            }
        }

        // The rig is created once per component and parked at 1000,1000,1000. OnDestroy removes
        // it.
        if (steadyCam == null)
        {
            this.steadyCam = Instantiate(m_steadyCamController_prefab);
            this.steadyCam.transform.localPosition = new Vector3(1000, 1000, 1000);
            this.steadyCam.transform.localRotation = Quaternion.identity;
            this.steadyCam.transform.localScale = Vector3.one;
        }

        // Only a positive delay overrides the rig's lighting delay; zero or less keeps the
        // prefab's value.
        if (changeLightDelay > 0)
        {
            steadyCam.lightScript.DelayLighting = changeLightDelay;
        }

        Rect rect = this.m_rawImagePlayer.rectTransform.rect;

        // Matches the camera aspect to the RawImage, so a 200x400 rect gives 0.5. A rect with zero
        // height gives a non-finite ratio.
        steadyCam.SetCamAspect(rect.width / rect.height);

        if (activeImage)
        {
            ActiveImage(activeImage);
        }

        if (youtuber == YoutuberID.you)
        {
            // Takes the PlayerVisibility inside the spawner's female or male prefab and clones
            // only that object under the rig anchor.
            PlayerVisibility loadPlayer = (sex == ESex.Female ? ManagerSingleton<SpawnerManager>.get.playerPrefabFemale : ManagerSingleton<SpawnerManager>.get.playerPrefabMale).GetComponentInChildren<PlayerVisibility>();
            character = Instantiate(loadPlayer.gameObject, steadyCam.Anchor);
            customizer = character.GetComponentInChildren<PlayerCustomizer>(true);
            playerAnimator = character.GetComponent<Animator>();

            ReplaceAnim(sex);

            PlayMenuAnimation();
        }
        else
        {
            // The previous model is only hidden here, so a cached NPC can be shown again later.
            if(character != null)
            {
                character.SetActive(false);
            }
            
            if (charactersCache.ContainsKey(youtuber))
            {
                charactersCache[youtuber].SetActive(true);
                character = charactersCache[youtuber];
                playerAnimator = character.GetComponent<Animator>();
                PlayMenuAnimation();
            }
            else
            {
                StoryNPCController npc = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuber);
                if (npc != null)
                {
                    RuntimeAnimatorController anim = null;
                    PlayerVisibility loadYouto = null;

                    // With a cosmetic changer, the secondary body is used when
                    // FiltersForChangeValid is true, and that body's animator controller is kept.
                    // Otherwise the main body is used and anim stays null.
                    if (npc.TryGetComponent(out StoryNPCCosmeticChanger changer))
                    {
                        var changeVariant = changer.FiltersForChangeValid();
                        loadYouto = changeVariant ? changer.BodySecondary.GetComponent<PlayerVisibility>() : changer.BodyMain.GetComponent<PlayerVisibility>();
                        if (changeVariant)
                        {
                            var animator = loadYouto.GetComponent<Animator>();
                            if (animator != null)
                            {
                                anim = animator.runtimeAnimatorController;
                            }
                        }
                    }
                    else
                    {
                        loadYouto = npc.GetComponentInChildren<PlayerVisibility>(true);
                    }

                    if (loadYouto != null)
                    {
                        character = Instantiate(loadYouto.gameObject, steadyCam.Anchor);
                        // On the copy, hooks are despawned, then the copy is activated, set fully
                        // visible with vanish 0 and moved to the Player layer before its animator
                        // is set up.
                        this.character.GetComponent<HooksManager>().DespawnHooks();
                        this.character.SetActive(true);
                        loadYouto = this.character.GetComponent<PlayerVisibility>();
                        loadYouto.vanish = 0;
                        this.character.ChangeLayerRecursive(LayerMask.NameToLayer("Player"));
                        playerAnimator = character.GetComponent<Animator>();
                        // Uses the variant body's controller when one was found, otherwise the
                        // NPC's thirdPersonControllerAnimator.
                        playerAnimator.runtimeAnimatorController = anim != null ? anim : npc.GetComponent<CharacterBase>().thirdPersonControllerAnimator;
                        PlayMenuAnimation();
                        // When the NPC or its body is missing, nothing is cached and character
                        // still points at the hidden previous model.
                        charactersCache[youtuber] = character;
                    }
                }
            }
        }

        steadyCam.EnableFullBody();
    }

    /// <summary>
    /// Only NPC models are cached, so YoutuberID.you always yields null here.
    /// </summary>
    public GameObject GetInstantiatedCharacter(YoutuberID youtuber)
    {
        if (this.charactersCache.ContainsKey(youtuber))
        {
            return this.charactersCache[youtuber];
        }
        return null;
    }

    public void TintCharacter(bool TintToBlack)
    {
        m_rawImagePlayer.material = TintToBlack ? m_silouteMaterial : null;
    }

    public void SetCloseUp()
    {
        this.steadyCam?.EnableCloseUp();
    }

    public void SetPortrait()
    {
        this.steadyCam?.EnablePortrait();
    }

    public void SetFullBody()
    {
        this.steadyCam?.EnableFullBody();
    }

    public void SetFullBodyCreation()
    {
        this.steadyCam?.EnableFullBodyCreation();
    }

    /// <summary>
    /// Destroying the rig also removes the cached NPC models parented under its anchor.
    /// </summary>
    private void OnDestroy()
    {
        if (character != null)
        {
            Destroy(character);
        }

        if (steadyCam != null)
        {
            Destroy(steadyCam.gameObject);
        }
    }

    void Update()
    {
        if (!enableRotationControl)
        {
            return;
        }

        if (!capturingImage)
        {
            // Yaw changes by the orbit input's x times rotationSpeed per second, with the sign
            // negated. For example, rotationSpeed 90 with x = 1 gives -90 degrees a second.
            var myInput = InputManager.inputs.UI.Orbit.ReadValue<Vector2>();
            character.transform.Rotate(0, -myInput.x * rotationSpeed * Time.deltaTime, 0);
        }
    }

    public void SetMobileRotation(Vector2 rot)
    {
        mobileOrbitRotation = rot;
    }
    void FixedUpdate()
    {
        if (capturingImage)
        {
            var fa = character.GetComponentInChildren<FacialAnimation>();
            if (fa)
            {
                fa.FaceAnimator.Play(playerFaceAnimation.animation, -1, 0);
            }

            PlayMenuAnimation();

            // Renders into a 1024x1024 target with 32-bit depth and 8x MSAA, then copies the
            // result into an RGBA32 texture with mipmaps.
            RenderTexture renderTexture = new RenderTexture(1024, 1024, 32);
            renderTexture.antiAliasing = 8;
            TextureFormat txFormat = TextureFormat.RGBA32;
            Texture2D myTexture2D = new Texture2D(renderTexture.width, renderTexture.height, txFormat, true);
            myTexture2D.filterMode = FilterMode.Bilinear;

            Camera c = steadyCam.cam;
            // Nudges the camera 0.03 along local x before rendering. The shift is not reverted, so
            // each capture adds another 0.03.
            c.transform.localPosition = new Vector3(c.transform.localPosition.x + 0.03f, c.transform.localPosition.y, c.transform.localPosition.z);

            c.targetTexture = renderTexture;
            c.enabled = true;
            c.Render();
            // ReadPixels reads from the active render texture, so it must be set after Render and
            // before the read. Apply then uploads the pixels.
            RenderTexture.active = renderTexture;
            myTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            myTexture2D.Apply();

            c.enabled = false;
            c.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);

            // Scaling runs as a coroutine. The 1024 source is destroyed once the 256x256 result
            // has been passed to the callback.
            StartCoroutine(Utils.ScaleTexture(myTexture2D, 256, 256, (Texture2D result) =>
            {
                Destroy(myTexture2D);
                afterCaptureAction?.Invoke(result);
            }));
            // Cleared at once, so only one frame is captured per request even while the scaling
            // coroutine is still running.
            capturingImage = false;

        }
    }
}
