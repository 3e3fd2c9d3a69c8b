/*
 * Detail panel for an item of the workbench unlock tree, either a whole workbench or one of its
 * nodes. Setup hides every section, copies the button icon, then fills the panel from tree or node
 * data. Unlock panels are found by type, and each item ends in one of three states: owned,
 * available with costs, or blocked with requirements. A costs figure turns red when the player
 * cannot pay it. For a bought workbench that is not placed, an install shortcut appears and may
 * point the skills tutorial at it. Unsetup removes that shortcut.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MelroTia.UI;
using UnlockableTrees;

public class UIWorkbenchTreeNodePanel : UITreeNodePanel
{
    public enum WorkbencUnlockType
    {
        WORKBENCH = 0,
        BOOST = 1,
        COMPONENTS = 2,
        UPGRADE = 3
    }

    /// <summary>
    /// Inspector link between an unlock type and the panel that shows its text.
    /// </summary>
    [System.Serializable]
    public class WorkbenchUnlockTypeData
    {
        public WorkbencUnlockType unlockType;
        public UIHorizontalBonusPanel horizontalBonusPanel;
    }

    [SerializeField] TextMeshProUGUI workbenchName;

    [SerializeField] GameObject lvlHeader;
    [SerializeField] TextMeshProUGUI workbenchLevel;
    [SerializeField] GameObject blockedBackground;
    [SerializeField] TextMeshProUGUI requirements;

    [SerializeField] GameObject availableBackground;
    [SerializeField] TextMeshProUGUI costCoints;
    [SerializeField] TextMeshProUGUI costTalentPoints;

    [SerializeField] GameObject ownedBackground;
    [SerializeField] Image[] icons;

    [SerializeField] List<WorkbenchUnlockTypeData> unlockTypePanels;

    [SerializeField] UICommonShortcuts shortcuts;

    /// <summary>
    /// Each call starts from a hidden state, so nothing from the previously shown item stays
    /// visible.
    /// </summary>
    public override void Setup(ScriptableObject data, UITreeNodeBttn bttn)
    {
        //Initialize
        for (int i = 0; i < unlockTypePanels.Count; i++)
        {
            unlockTypePanels[i].horizontalBonusPanel.gameObject.SetActive(false);
        }

        this.blockedBackground.SetActive(false);
        
        this.availableBackground.SetActive(false);
        this.ownedBackground.SetActive(false);
        this.costCoints.gameObject.SetActive(false);

        this.lvlHeader.SetActive(false);

        if (bttn.Icon != null)
        {
            for (int i = 0; i < this.icons.Length;i++)
            {
                this.icons[i].sprite = bttn.Icon.sprite;
            }
        }

        // Any data that is not WorkbenchTreeData is treated as node data.
        if (data is WorkbenchTreeData) SetAsTreeData(data as WorkbenchTreeData);
        else SetAsNodeData(data as WorkbenchNodeData);
    }

    /// <summary>
    /// Only the first panel with a matching type is used; if none matches, nothing is shown.
    /// </summary>
    private void SetUnlockPanelDescription(string description, WorkbencUnlockType type, bool unlocked, bool available)
    {
        for(int i = 0; i < this.unlockTypePanels.Count; i++)
        {
            if(this.unlockTypePanels[i].unlockType == type)
            {
                this.unlockTypePanels[i].horizontalBonusPanel.gameObject.SetActive(true);
                this.unlockTypePanels[i].horizontalBonusPanel.SetDescription(description, unlocked, available);
                return;
            }
        }
    }

    /// <summary>
    /// Bought means owned; otherwise unlockable means available with costs; otherwise blocked with
    /// requirements listed.
    /// </summary>
    private void SetAsTreeData(WorkbenchTreeData treeData)
    {
        SetHeader(treeData, treeData.Title.locale);

        SetUnlockPanelDescription(treeData.Description.locale, WorkbencUnlockType.WORKBENCH, treeData.IsBought, treeData.CanBeUnlocked);

        // The upgrade text depends on the exact parameter set: one computer storage value, or
        // exactly the gaming and console pair; any other set shows no upgrade panel.
        if (treeData.parameters.Count == 1 && treeData.parameters.Contains(WorkbenchParamKey.ComputerStorageSpace))
        {
            SetUnlockPanelDescription(LocaleManager.getLiteral(treeData.ExtraDescription.key, treeData.parameters[WorkbenchParamKey.ComputerStorageSpace].ToString()), WorkbencUnlockType.UPGRADE, treeData.IsBought, treeData.CanBeUnlocked);
        }
        else if(treeData.parameters.Count == 2 && treeData.parameters.Contains(WorkbenchParamKey.GamingStorageSpace) && treeData.parameters.Contains(WorkbenchParamKey.ConsoleStorageSpace))
        {
            SetUnlockPanelDescription(LocaleManager.getLiteral(treeData.ExtraDescription.key, treeData.parameters[WorkbenchParamKey.GamingStorageSpace].ToString(), treeData.parameters[WorkbenchParamKey.ConsoleStorageSpace].ToString()), WorkbencUnlockType.UPGRADE, treeData.IsBought, treeData.CanBeUnlocked);
        }

        if (treeData.IsBought)
        {
            this.ownedBackground.SetActive(true);

            // Installing is offered only while the bought workbench is not placed yet.
            if(!treeData.IsPlaced)
            {
                this.shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, LocaleManager.getLiteral("_ui_shortcuts_install"), delegate
                {
                    treeData.InstallWorkbench();
                }, true);

                GameObject shortcutButton = this.shortcuts.GetExistingShortcutButton(InputManager.inputs.UI.TapClick);
                if (shortcutButton != null)
                {
                    // The tutorial arrow is shown only while the variable "intro_block_skills_app"
                    // is 1; it defaults to 0 when unset.
                    if(ManagerSingleton<DataManager>.instance.db.Variable.GetVariable("intro_block_skills_app", 0) == 1)
                    {
                        (ManagerSingleton<UIManager>.instance.currentScreen as UISkills).UpdateArrowsTutorial(shortcutButton);
                    }
                }
            }
        }
        else
        {
            if (treeData.CanBeUnlocked)
            {
                this.availableBackground.SetActive(true);

                this.costTalentPoints.text = LocaleManager.formatNumber(treeData.TalentPointsCost);

                // Red (255, 81, 69) marks a cost the player cannot pay now; white marks one they
                // can.
                if (ManagerSingleton<DataManager>.instance.talentPoints.CanSpendTalentPoints(treeData.TalentPointsCost) == false)
                {
                    this.costTalentPoints.color = new Color32(255, 81, 69, 255);
                }
                else
                {
                    this.costTalentPoints.color = new Color(1, 1, 1, 1);
                }

                this.costCoints.gameObject.SetActive(true);
                this.costCoints.text = LocaleManager.formatNumber(treeData.CoinsCost);

                if (ManagerSingleton<DataManager>.instance.money.CanSpendMoney(treeData.CoinsCost) == false)
                {
                    this.costCoints.color = new Color32(255, 81, 69, 255);
                }
                else
                {
                    this.costCoints.color = new Color(1, 1, 1, 1);
                }
            }
            else
            {
                // Not bought and not unlockable, so the requirements text replaces the cost.
                this.blockedBackground.SetActive(true);
                this.requirements.text = treeData.GetRequirements();
            }
        }
    }

    /// <summary>
    /// A node is blocked when its workbench is not bought or the node cannot be reached from the
    /// root; unlocked nodes are owned, the rest show costs.
    /// </summary>
    private void SetAsNodeData(WorkbenchNodeData nodeData)
    {
        WorkbenchTreeData treeData = nodeData.TreeData as WorkbenchTreeData;
        SetHeader(treeData, nodeData.Title.locale);

        bool isParentLocked = !treeData.IsBought || !nodeData.IsRechableFromRoot;
        var isUnlocked = nodeData.IsUnlocked;

        // No parameters means a plain boost. A single computer storage parameter shows the
        // resulting max storage and the node description as components. The gaming and console
        // pair fills the node's own Description key with both values.
        if (nodeData.parameters.Count == 0)
        {
            SetUnlockPanelDescription(nodeData.Description.locale, WorkbencUnlockType.BOOST, isUnlocked, !isParentLocked);
        }
        else if(nodeData.parameters.Count == 1 && nodeData.parameters.Contains(WorkbenchParamKey.ComputerStorageSpace))
        {
            SetUnlockPanelDescription(LocaleManager.getLiteral(nodeData.ExtraDescription.key, ManagerSingleton<DataManager>.instance.inventory.GetHardwareMaxStorage(nodeData.parameters[WorkbenchParamKey.ComputerStorageSpace]).ToString()), WorkbencUnlockType.UPGRADE, isUnlocked, !isParentLocked);
            SetUnlockPanelDescription(nodeData.Description.locale, WorkbencUnlockType.COMPONENTS, isUnlocked, !isParentLocked);
        }
        else if(nodeData.parameters.Count == 2 && nodeData.parameters.Contains(WorkbenchParamKey.GamingStorageSpace) && nodeData.parameters.Contains(WorkbenchParamKey.ConsoleStorageSpace))
        {
            SetUnlockPanelDescription(LocaleManager.getLiteral(nodeData.Description.key, nodeData.parameters[WorkbenchParamKey.GamingStorageSpace].ToString(), nodeData.parameters[WorkbenchParamKey.ConsoleStorageSpace].ToString()), WorkbencUnlockType.UPGRADE, isUnlocked, !isParentLocked);
            
        }

        if (isParentLocked)
        {
            this.blockedBackground.SetActive(true);
            // Requirements name the parent node, or the workbench itself when the node has no
            // parent.
            this.requirements.text = nodeData.Parent != null ? nodeData.Parent.Title.locale : treeData.WorkbenchID.Locale;
        }
        else
        {
            if (isUnlocked)
            {
                this.ownedBackground.SetActive(true);
            }
            else
            {
                this.availableBackground.SetActive(true);

                this.costTalentPoints.gameObject.SetActive(true);
                this.costTalentPoints.text = LocaleManager.formatNumber(nodeData.TalentPointsCost);
                if(ManagerSingleton<DataManager>.instance.talentPoints.CanSpendTalentPoints(nodeData.TalentPointsCost) == false)
                {
                    this.costTalentPoints.color = new Color32(255, 81, 69, 255);
                }
                else
                {
                    this.costTalentPoints.color = new Color(1, 1, 1, 1);
                }
                    
                this.costCoints.gameObject.SetActive(true);
                this.costCoints.text = LocaleManager.formatNumber(nodeData.MoneyCost);
                if (ManagerSingleton<DataManager>.instance.money.CanSpendMoney(nodeData.MoneyCost) == false)
                {
                    this.costCoints.color = new Color32(255, 81, 69, 255);
                }
                else
                {
                    this.costCoints.color = new Color(1, 1, 1, 1);
                }
            }
        }
    }

    private void SetHeader(WorkbenchTreeData data, string title)
    {
        this.workbenchName.text = title;

        if(data.IsBought)
        {
            lvlHeader.SetActive(true);
            // The shown level is Level + 2, so a stored level of 0 reads as 2.
            this.workbenchLevel.text = (data.Level + 2).ToString();
        }
    }

    /// <summary>
    /// Removes the install shortcut that SetAsTreeData may have shown.
    /// </summary>
    public override void Unsetup()
    {
        this.shortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
    }
}
