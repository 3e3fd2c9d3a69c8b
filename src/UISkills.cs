/*
 * Drives the skills screen. When enabled it decides which tree tab opens and whether tabs are
 * locked for a tutorial or a missing screenplay, then hands selection to
 * UISkillsTreePanelSelector; when disabled it tears that down. Cancel comes from two routes, the
 * screen's OnCancel and the keyboard back shortcut. The dontClose flag links them so a cancel that
 * dismisses a confirm popup does not also close the screen. Selection requested before start input
 * is enabled is held in toSelectG0 and applied in OnStartingInputEnabled.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.UI;
using UnlockableTrees;

public class UISkills : UIScreen
{
    [SerializeField]
    private UICommonShortcuts shortcuts;
    [SerializeField]
    private UICommonTopNavigation topNavigation;
    [SerializeField]
    private UISkillsTreePanelSelector uISkillsTreePanelSelector;
    [SerializeField]
    private GameObject tutorialInstantiableArrow;
    public GameObject focusTutorialGO ;
    [SerializeField]
    private int tutorialToggleIndex;
    [SerializeField]
    private GameObject tutorialArrow;
    [SerializeField] Screenplay m_requiredScreenplay;

    private bool dontClose = false;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Setup runs through a coroutine from Utils.DelayedFunction rather than directly inside
        // OnEnable.
        StartCoroutine(Utils.DelayedFunction(() => {
            Setup();
        }));
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Unsetup();
    }

    protected override void OnCancel(InputAction.CallbackContext context)
    {
        // With a confirm popup open, cancel closes only the popup and sets dontClose so the
        // keyboard back callback skips closing the screen once.
        if (ManagerSingleton<UIManager>.get.popups.IsPopupActive(PopupType.UIConfirm))
        {
            UIAlertPopup popup = ManagerSingleton<UIManager>.get.popups.GetPopup(PopupType.UIConfirm) as UIAlertPopup;
            popup.OnForceCancel();
            dontClose = true;
        }
        else
        {
            base.OnCancel(context);
        }
    }

    private void Setup()
    {
        // The tutorial is active while the stored variable intro_block_skills_app equals 1.
        bool isTutorial = ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_block_skills_app", 0) == 1;
        bool hasScreenplayRequirements = false;
        if (m_requiredScreenplay != null)
        {
            // If the required screenplay is discovered, the screenplay trees are initialised from
            // the save; if not, the requirement holds while TimeManager's time value is below 3.
            if(ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(m_requiredScreenplay.name) != null)
            {
                ManagerSingleton<DataManager>.get.ScreenplayTrees.Init(ManagerSingleton<DataManager>.get.saveGame);
            }
            else
            {
                hasScreenplayRequirements = ManagerSingleton<TimeManager>.get.Time.Value < 3;
            }
        }
       
        Debug.Log($"{nameof(isTutorial)} = {isTutorial} :: {nameof(hasScreenplayRequirements)} = {hasScreenplayRequirements}");

        if ( isTutorial )
        {
            //Anadimos los credilines para ofrecer la posibilidad de comprar el primer nodo en la prueba
            UnlockableTrees.WorkbenchTreeData nodeData = focusTutorialGO.GetComponent<UITreeNodeHorizontalRootBttn>().GetData() as WorkbenchTreeData;
            // Talent points are forced to exactly the focused node's cost only when that node is
            // unbought and unaffordable, so the tutorial node can be bought.
            if (!nodeData.IsBought && !ManagerSingleton<DataManager>.get.talentPoints.CanSpendTalentPoints(nodeData.TalentPointsCost))
            {
                ManagerSingleton<DataManager>.get.talentPoints.SetForcedTalentPoints(nodeData.TalentPointsCost);
            }
        }

        if (tutorialArrow != null)
        {
            tutorialArrow.SetActive(isTutorial);
        }
        // Tutorial or screenplay requirement opens tutorialToggleIndex. Otherwise tab 2 opens when
        // the previous state is GameStateUIInventoryPC, and tab 0 in any other case.
        int toggleIndex = ((isTutorial || hasScreenplayRequirements) ? tutorialToggleIndex : ((ManagerSingleton<GameStateManager>.get.previousState).name.CompareTo("GameStateUIInventoryPC") == 0 ? 2 : 0));
        topNavigation.ForceToggleActive(toggleIndex);


        // Tabs are locked in those two cases so the player stays on the forced tab.
        if(isTutorial || hasScreenplayRequirements)
        {
            topNavigation.SetTogglesInteractable(false);
        }

        // The focus object is passed only during the tutorial.
        uISkillsTreePanelSelector.Setup(ForceSetFirstSelected, toggleIndex, isTutorial? focusTutorialGO : null);
    }

    GameObject toSelectG0;
    // This function was just added to bypass the isStartInputEnabled check;
    private void ForceSetFirstSelected(GameObject obj, bool forced)
    {
        if (isStartInputEnabled) { SetFirstSelected(obj); }
        else { toSelectG0 = obj; }
    }

    public void DisableShortcuts()
    {
        shortcuts.gameObject.SetActive(false);
    }
    GameObject spawnedArrow;
    public void UpdateArrowsTutorial(GameObject buttonInstallGO)
    {
        // Only one spawned arrow exists at a time: the previous one is destroyed before a new one
        // is parented under the install button.
        tutorialArrow.SetActive(false);

        if (spawnedArrow != null)
        {
            Destroy(spawnedArrow);
            spawnedArrow = null;
        }
        spawnedArrow = ManagerSingleton<UIManager>.get.InstantiateGOInParent(tutorialInstantiableArrow, buttonInstallGO.GetComponent<Transform>(), Vector2.zero, Vector3.zero);
    }

    protected override void OnStartingInputEnabled()
    {
        shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", OnCancel_keyboard);

        // A selection deferred by ForceSetFirstSelected is applied once and then cleared.
        if (toSelectG0 != null) { SetFirstSelected(toSelectG0); toSelectG0 = null; }
    }

    private void Unsetup()
    {
        shortcuts.HideShortcut(InputManager.inputs.UI.CancelClick);

        uISkillsTreePanelSelector.Unsetup();
    }



    private void OnCancel_keyboard()
    {
        // Runs only with an InputManager present and no controller active. A pending dontClose is
        // consumed here, so exactly one back press is ignored after a popup was dismissed.
        if (ManagerSingleton<InputManager>.get && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            if (dontClose)
            {
                dontClose = false;
                return;
            }
            else if (!ManagerSingleton<UIManager>.get.popups.IsPopupActive(PopupType.UIConfirm))
            {
                OnDoCancelAction();
            }
            else
            {
                dontClose = true;
            }
        }
    }

}
