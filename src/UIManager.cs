/*
 * Owns the shared UI rig: an event system and UI camera that are created at initialization and
 * kept across scene loads, a HUD created in FinishInit, one full-screen UIScreen at a time, and
 * world tooltips created lazily. Every canvas it instantiates is pointed at uiCamera, so
 * InitializeImpl must run before FinishInit, ShowScreen or the first WorldTooltips access. The
 * mouse and wheel toggles forward to a UIEventSystem component on the event system when one
 * exists. CheckShowTooltips switches tooltip layers in the camera's culling mask depending on
 * whether the HUD is showing.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using MelroTia.UI;

public class UIManager : ManagerSingleton<UIManager>
{
    [SerializeField] UIHUD       _uiHUDPrefab;
    [SerializeField] UILoading   _uiLoadingPrefab;
    [SerializeField] Camera      _prefabUICamera;           // camera rendering the UI
    [SerializeField] UIWorldTooltips _prefabTooltips;       // tooltips instance attached 1:1 to UI camera
    [SerializeField] EventSystem _prefabEventSystem;        // input instance attached to UI cameras

    /// <summary>
    /// GetTierColor searches this list, and if two entries share a tier, the first one in list
    /// order wins.
    /// </summary>
    public List<TierColor> TierColors = new List<TierColor>();
    [Serializable]
    public class TierColor
    {
        public YoutuberLevel Tier;
        public Color Color;
    }

    [SerializeField] public UIManagerPopups popups;
    
    [SerializeField] public UIManagerMonitorScreens monitorScreens;

    [SerializeField] private LayerMask hsTooltipsLayer;

    [SerializeField] private LayerMask otherTooltipsLayer;

    [HideInInspector]public UIHUD       uiHUD;              // HUD instance attached 1:1 to UI camera
    [HideInInspector]public UIScreen    currentScreen;      // screen instance attached 1:1 to UI camera
    [HideInInspector]public EventSystem EventSystem;        // input instance attached to UI cameras
    [HideInInspector]public Camera      uiCamera;           // camera rendering the UI

    // -------------------------------------------------------------------------

    UIWorldTooltips _WorldTooltips;
    /// <summary>
    /// Returns null when no tooltips prefab is assigned. Otherwise it creates the instance on first
    /// access, binds it to uiCamera and activates it on every get, so merely reading this property
    /// shows the tooltips. The setter ignores its value.
    /// </summary>
    public UIWorldTooltips WorldTooltips
    {
        get {
            if(_prefabTooltips == null)
                return null;
            
            if(_WorldTooltips == null) {
                _WorldTooltips = Instantiate(_prefabTooltips, Vector3.zero, Quaternion.identity);
                _WorldTooltips.SetCanvasCamera(uiCamera);
            }

            _WorldTooltips.gameObject.SetActive(true);

            return _WorldTooltips;
        }
        set { }
    }

    public void EnableMouse()
    {
        Cursor.visible = true;
        InputManager.get.SetKeyboard(true);

        if(EventSystem != null) {
            UIEventSystem eventSystem = EventSystem.GetComponent<UIEventSystem>();
            if(eventSystem != null)
                eventSystem.EnableMouse();
        }
    }
    
    public void RefreshEventSystemInputs() {
        if(EventSystem != null) {
            UIEventSystem eventSystem = EventSystem.GetComponent<UIEventSystem>();
            if(eventSystem != null)
                eventSystem.RefreshInputs();
        }
    }
    
    public void DisableMouse()
    {
        Cursor.visible = false;
        InputManager.get.SetKeyboard(false);

        if(EventSystem != null) {
            UIEventSystem eventSystem = EventSystem.GetComponent<UIEventSystem>();
            if(eventSystem != null)
                eventSystem.DisableMouse();
        }
    }

    public void EnableMouseWeel()
    {
        if(EventSystem != null) {
            UIEventSystem eventSystem = EventSystem.GetComponent<UIEventSystem>();
            if(eventSystem != null)
                eventSystem.EnableMouseWeel();
        }
    }

    public void DisableMouseWeel()
    {
        if(EventSystem != null) {
            UIEventSystem eventSystem = EventSystem.GetComponent<UIEventSystem>();
            if(eventSystem != null)
                eventSystem.DisableMouseWeel();
        }
    }

    /// <summary>
    /// Moves the persistent event system, camera and HUD into the active scene, which takes them
    /// out of the don't-destroy-on-load scene so that the next unload of that scene destroys them;
    /// popup instances are destroyed directly.
    /// </summary>
    public void MarkAsDestroyable() {
        if(EventSystem != null && EventSystem.gameObject != null)
            SceneManager.MoveGameObjectToScene(EventSystem.gameObject, SceneManager.GetActiveScene());
        if(uiCamera != null && uiCamera.gameObject != null)
            SceneManager.MoveGameObjectToScene(uiCamera.gameObject, SceneManager.GetActiveScene());
        if(uiHUD != null && uiHUD.gameObject != null)
            SceneManager.MoveGameObjectToScene(uiHUD.gameObject, SceneManager.GetActiveScene());
        if(popups != null)
            popups.RemoveAllPopups();
    }

    /// <summary>
    /// Hides before destroying so that the screen's hide callback runs and popups are hidden; the
    /// event system and camera stay alive.
    /// </summary>
    public override void EndManager()
    {
        HideScreen();
        HideHUD();

        if(uiHUD != null && uiHUD.gameObject)
            Destroy(uiHUD.gameObject);
        if(popups != null)
            popups.RemoveAllPopups();
    }

    struct MessageData
    {
        public string message;
        public bool formatBig;
    }

    /// <summary>
    /// Both objects are marked to survive scene changes; uiCamera has to exist before FinishInit
    /// and ShowScreen assign it to canvases.
    /// </summary>
    protected override void InitializeImpl(Action _onFinished)
    {
        EventSystem = Instantiate(_prefabEventSystem);
        uiCamera = Instantiate(_prefabUICamera, Vector3.zero, Quaternion.identity);
        DontDestroyOnLoad(EventSystem.gameObject);
        DontDestroyOnLoad(uiCamera.gameObject);

        if(_onFinished != null)
            _onFinished();
    }

    /// <summary>
    /// The HUD's unequip control is shown only when a player manager exists and has an equipped
    /// item.
    /// </summary>
    public override void Reinit(Action _onFinished)
    {
        if(uiHUD != null) {
            uiHUD.ShowUnequipItem(PlayerManager.get != null && PlayerManager.get.EquippedItem != null);
        }
        if(_onFinished != null)
            _onFinished();
    }

    public override void FinishInit(Action _onFinished)
    {
        // The guard makes the HUD get created once, even if FinishInit runs again.
        if(uiHUD == null && _uiHUDPrefab != null) {
            uiHUD = Instantiate(_uiHUDPrefab, Vector3.zero, Quaternion.identity);
            uiHUD.GetComponent<Canvas>().worldCamera = uiCamera;
            // Showing and then hiding creates the shortcut buttons popup instance right away and
            // leaves it inactive.
            popups.ShowPopup(PopupType.UIShortcutButtons);
            popups.HidePopup(PopupType.UIShortcutButtons);
            
            DontDestroyOnLoad(uiHUD.gameObject);
        }
        
        if(_onFinished != null)
            _onFinished();
    }

    // -------------------------------------------------------------------------

    public void ShowHUD()
    {
        if(uiHUD != null && gameObject != null)
            uiHUD.gameObject.SetActive(true);

        ShowWorldTooltips();
    }

    public void HideHUD()
    {
        if(uiHUD != null && gameObject != null)
            uiHUD.gameObject.SetActive(false);

        HideWorldTooltips();
        
        if (popups != null) popups.HideAllPopups();
    }

    // -------------------------------------------------------------------------

    public void ShowWorldTooltips()
    {
        // Goes through the WorldTooltips property, which creates and activates the instance on
        // first use.
        WorldTooltips.gameObject.SetActive(true);
    }

    // -------------------------------------------------------------------------

    public void HideWorldTooltips()
    {
        // Reads the backing field rather than the property, so hiding never creates a tooltips
        // instance.
        if(_WorldTooltips != null && _WorldTooltips.gameObject != null)
            _WorldTooltips.gameObject.SetActive(false);
        
        if(popups != null)
            popups.HideAllPopups();
    }
    
    // -------------------------------------------------------------------------

    Action onHideScreenCallback;
    /// <summary>
    /// A null ui leaves the current screen and its callback in place. Otherwise the previous screen
    /// is hidden first, which fires that screen's callback, and only then is the new callback
    /// stored.
    /// </summary>
    public void ShowScreen(UIScreen ui, Action onHideScreenCallback = null)
    {
        if(ui != null) {
            HideScreen();

            this.onHideScreenCallback = onHideScreenCallback;
            currentScreen = Instantiate(ui, Vector3.zero, Quaternion.identity);
            currentScreen.GetComponent<Canvas>().worldCamera = uiCamera;
        }
    }

    public void HideScreen()
    {
        if(currentScreen != null) {
            Destroy(currentScreen.gameObject);
            currentScreen = null;
            if (popups != null) popups.HideAllPopups();
            // The callback is cleared before it runs, so a callback that calls ShowScreen or
            // HideScreen again can neither fire itself twice nor have its newly stored callback
            // wiped.
            Action callback = onHideScreenCallback;
            onHideScreenCallback = null;
            callback?.Invoke();
        }
    }

    public Color GetTierColor(YoutuberLevel level)
    {
        // A tier that is not in the list falls back to a fixed opaque color.
        if (TierColors.Exists(x=>x.Tier == level))
        {
            return TierColors.Find(x => x.Tier == level).Color;
        }
        
        return new Color32(206, 211, 225, 255);
    }
    
    public void CheckShowTooltips()
    {
        // When the HUD exists but is inactive, the other-tooltips layers are removed and the hs
        // layers are kept only if the current game state asks for tooltips without the HUD. When
        // the HUD is active, or there is no HUD at all, both layer sets are added to the mask.
        int cullingMask = uiCamera.cullingMask;
        if (uiHUD != null && uiHUD.gameObject.activeInHierarchy == false)
        {
            // For example, a mask of 0b0111 with otherTooltipsLayer 0b0100 becomes 0b0011.
            cullingMask &= ~otherTooltipsLayer;
            if (ManagerSingleton<GameStateManager>.get != null &&
                ManagerSingleton<GameStateManager>.get.currentState != null &&
                ManagerSingleton<GameStateManager>.get.currentState.showTooltipsWhenNoHUD)
            {
                cullingMask |= hsTooltipsLayer;
            }
            else
            {
                cullingMask &= ~hsTooltipsLayer;
            }
        }
        else
        {
            cullingMask |= otherTooltipsLayer;
            cullingMask |= hsTooltipsLayer;
        }
        
        uiCamera.cullingMask = cullingMask;
    }
    
    
    
    /// <summary>
    /// With a RectTransform, the local position is set first and the anchored position after it, so
    /// anchorPosition decides the final x and y while localPosition supplies only z. Plain
    /// transforms take localPosition alone.
    /// </summary>
    public GameObject InstantiateGOInParent(GameObject objToSpawn, Transform parentGO, Vector2 anchorPosition, Vector3 localPosition)
    {
        GameObject objSpawned = Instantiate(objToSpawn, parentGO);
        var rt = objSpawned.GetComponent<RectTransform>();
        if (rt != null)
        {
            rt.localPosition = localPosition;
            rt.anchoredPosition = anchorPosition;
        }
        else
        {
            objSpawned.transform.localPosition = localPosition;
        }

        return objSpawned;
    }
}
