/*
 * Root button of a horizontal workbench tree, backed by WorkbenchTreeData. Buying it unlocks the
 * tree. Once the tree is bought, a non-controller click installs the workbench if it is not yet
 * placed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITreeNodeHorizontalRootBttn : UITreeNodeBttn, IPointerClickHandler
{
    #region FIELDS

    [SerializeField] UnlockableTrees.WorkbenchTreeData treeData = null;

    #endregion
    #region METHODS

    public override void Init(Action<UITreeNodeBttn> onTreeNodeSelected)
    {
        base.Init(onTreeNodeSelected);

        // Available requires both CanBeUnlocked and affordability, while hasPoints depends on
        // affordability alone.
        SetUnlockState(treeData.IsBought,
                       treeData.CanBeUnlocked && CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt,
                       CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt);

        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_block_skills_app") == 1)
        {
            // Restores navigation that base.Init set to None, so bought roots and the tutorial
            // root stay navigable and selectable during the intro.
            if (treeData.IsBought || gameObject == (ManagerSingleton<UIManager>.get.currentScreen as UISkills).focusTutorialGO)
                Bttn.navigation = new Navigation() { mode = Navigation.Mode.Explicit };
        }
    }

    public override bool IsAnyPurchaseLeft()
    {
        // Nothing is left to buy once the tree is bought or when it cannot be unlocked.
        return !treeData.IsBought && treeData.CanBeUnlocked;
    }

    public override ScriptableObject GetData()
    {
        return treeData;
    }

    public override void Purchase()
    {
        treeData.TryUnlockTree();
    }

    public override UnlockableTrees.ResultCanBuySmth CanAffortNextPurchase()
    {
       return  treeData.CanAffortIt();
    }

    #endregion

    #region INPUT_EVENTS

    /// <summary>
    /// Runs alongside the button's onClick. An unbought root goes only through TryPurchase, because
    /// this handler requires IsBought.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (ManagerSingleton<InputManager>.get != null &&
            !ManagerSingleton<InputManager>.get.ControllerActive && treeData.IsBought && !treeData.IsPlaced)
        {
            treeData.InstallWorkbench();
        }
    }

    #endregion
}
