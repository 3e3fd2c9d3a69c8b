/*
 * Switches between the skills tree panels as the top navigation tabs change, and connects the
 * selected tree to the shared node detail panel and unlock shortcut. Setup subscribes to tab
 * changes and the tree-node-changed event, and Unsetup removes both, so each Setup needs a
 * matching Unsetup. treePanelSelected, treeNodeSelected and treeNodePanel track the current
 * selection and are cleared together in UnsetupPanels.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UISkillsTreePanelSelector : MonoBehaviour, IGameEventListener
{

    [SerializeField]
    private MelroTia.UI.UICommonTopNavigation uICommonTopNavigation;
    
    [SerializeField]
    private MelroTia.UI.UICommonShortcuts uICommonShortcuts;

    [SerializeField]
    private GenericEvent onTreeNodeChanged;

    [SerializeField]
    private TextMeshProUGUI currentTalentPoints;

    [SerializeField]
    private UITreePanel[] panels;

    private UITreePanel treePanelSelected;
    private System.Action<GameObject, bool> onSetFirstSelected;
    private UITreeNodeBttn treeNodeSelected;
    private UITreeNodePanel treeNodePanel;
    public void Setup(System.Action<GameObject, bool> onSetFirstSelected, int panelIndex, GameObject forcedSelected)
    {
        this.onSetFirstSelected = onSetFirstSelected;
        InitFirstPanel(panelIndex, forcedSelected);
        uICommonTopNavigation.selectedToggleChanged += OnTreeSelected;

        onTreeNodeChanged.AddListener(this);
    }

    public void Unsetup()
    {
        uICommonTopNavigation.selectedToggleChanged -= OnTreeSelected;

        onTreeNodeChanged.RemoveListener(this);
        UnsetupPanels();
    }

    private void InitFirstPanel(int index, GameObject toFocus)
    {
        // Parents of the other panels are hidden unless they share the selected panel's parent; an
        // index at or past the end does nothing.
        if (panels != null && index < panels.Length)
        {
            UITreePanel panelSelected = panels[index];

            for (int i = 0; i < panels.Length; i++)
            {
                if(i!=index && panels[i].transform.parent.gameObject != panelSelected.transform.parent.gameObject)
                    panels[i].transform.parent.gameObject.SetActive(false);
            }

            OnTreeSelectedForced(index, toFocus);
        }
    }
    private void OnTreeSelected(int index)
    {
        OnTreeSelectedForced(index, null);
    }

    private void OnTreeSelectedForced(int index, GameObject forceSelected)
    {
        if (panels != null && index < panels.Length)
        {
            UITreePanel panelSelected = panels[index];
            // Selecting the tab already shown does not rebuild it; an out-of-range index clears
            // the current selection.
            if (panelSelected != treePanelSelected)
            {
                InitTreePanel(panelSelected, forceSelected);
            }
        }
        else if(treePanelSelected)
        {
            UnsetupPanels();
        }

        // Only the panel at index is left active, and none when the index is out of range.
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].gameObject.SetActive(i == index);
        }
    }

    private void UnsetupPanels()
    {
        uICommonShortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
        if (treePanelSelected != null) { treePanelSelected.Unsetup(); }
        if (treeNodePanel != null) { treeNodePanel.Unsetup(); }
        treeNodePanel = null;
        treePanelSelected = null;
        treeNodeSelected = null;
    }

    private void InitTreePanel(UITreePanel treePanel, GameObject forceSelected)
    {
        if (treePanel) 
        {
            currentTalentPoints.text = ManagerSingleton<DataManager>.get.talentPoints.GetTalentPoints().ToString();

            // The previous node panel and tree panel are torn down and the old parent hidden
            // before the new one is shown, since the detail panel is looked up on the new parent.
            if (treeNodePanel != null) { treeNodePanel.Unsetup(); }
            if (treePanelSelected != null) {
                treePanelSelected.Unsetup();

                treePanelSelected.transform.parent.gameObject.SetActive(false);
            }
            treePanelSelected = treePanel;
            treePanelSelected.transform.parent.gameObject.SetActive(true);

            treeNodePanel = treePanelSelected.transform.parent.GetComponent<UITreeNodePanel>();
            treePanelSelected.Setup(OnTreeNodeSelected, onSetFirstSelected, forceSelected);

        }
    }

    /// <summary>
    /// When the tree-node-changed event fires with a node selected, the current panel is rebuilt,
    /// which also refreshes the talent-point count.
    /// </summary>
    public void OnBroadcast(GameEventData data)
    {
        if(treeNodeSelected && treePanelSelected)
            InitTreePanel(treePanelSelected, null);
    }

    private void OnTryPurchaseEffect()
    {
        if (treePanelSelected && treeNodeSelected)
        {
            treeNodeSelected.TryPurchase();
        }
    }

    private void OnTreeNodeSelected(UITreeNodeBttn nodeBttn)
    {
        if (treeNodePanel != null) { treeNodePanel.Unsetup(); }

        treeNodeSelected = nodeBttn;
        // The unlock shortcut appears only for a node with data and a purchase left; pressing it
        // calls TryPurchase on that node.
        if(treeNodeSelected != null && treeNodeSelected.GetData() != null && treeNodeSelected.IsAnyPurchaseLeft())
        {
            uICommonShortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_shortcuts_unlock", OnTryPurchaseEffect);
        }
        else
        {
            uICommonShortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
        }
        treeNodePanel.Setup(nodeBttn.GetData(), nodeBttn);
    }

    public string GetObjectName()
    {
        return name;
    }
}
