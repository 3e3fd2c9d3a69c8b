/*
 * Groups a set of tree-node buttons with their tree data. Setup activates the panel, initialises
 * the data, then initialises each button with SelectedTreeNode as its callback. It then schedules
 * focus for the forced button, the last focused one, or the initial one. Each focus change runs
 * through DelayedFunction with delay 0, started on TimeManager.
 */
using DB;
using UnityEngine;

public class UITreePanel : MonoBehaviour
{
    #region SERIALIZED_FIELDS

    [SerializeField] UITreeNodeBttn[] treeNodeBttns = null;
    [SerializeField] UITreeNodeBttn initBttnFocus = null;

    [SerializeField] UnlockableTrees.TreeData[] treeData = null;

    #endregion
    #region FIELDS

    /// <summary>
    /// Survives Unsetup, which only deactivates the panel, so the next Setup can restore the
    /// previous focus.
    /// </summary>
    UITreeNodeBttn lastBttnFocus = null;

    System.Action<UITreeNodeBttn> onTreeNodeSelected = null;

    #endregion
    #region METHODS

    public void Setup(System.Action<UITreeNodeBttn> onTreeNodeSelected, System.Action<GameObject, bool> onSetFirstSelected, GameObject forceSelected)
    {
        // With no tree data, Setup does nothing and leaves the panel as it was.
        if (treeData != null && treeData.Length > 0)
        {
            this.onTreeNodeSelected = onTreeNodeSelected;

            gameObject.SetActive(true);

            // The data is initialised before any button's Init reads it.
            for (int i = 0; i < treeData.Length; i++)
                treeData[i].Init();

            for (int i = 0; i < treeNodeBttns.Length; i++)
            {
                treeNodeBttns[i]?.Init(SelectedTreeNode);

                if (treeNodeBttns[i] != null && forceSelected != null && forceSelected == treeNodeBttns[i].gameObject)
                {
                    // The copy gives each closure this iteration's index rather than the shared
                    // loop variable.
                    int index = i;
                    ManagerSingleton<TimeManager>.get.StartCoroutine(
                        Utils.DelayedFunction(() =>
                        {
                            onSetFirstSelected(treeNodeBttns[index].gameObject, true);
                            SelectedTreeNode(treeNodeBttns[index]);
                        }, 0)
                    );
                }
            }

            // If forceSelected names a button other than the last focus, only the forced one is
            // scheduled. If it names the last focus, both this block and the loop schedule the
            // same selection.
            if (lastBttnFocus)
            {
                if (forceSelected == null || lastBttnFocus.gameObject == forceSelected)
                {
                    ManagerSingleton<TimeManager>.get.StartCoroutine(
                        Utils.DelayedFunction(() =>
                        {
                            onSetFirstSelected(lastBttnFocus.gameObject, true);
                            SelectedTreeNode(lastBttnFocus);
                        }, 0)
                    );
                }
            }
            else if (forceSelected == null || initBttnFocus.gameObject == forceSelected)
            {
                // Reached when no button was focused before. The initial button is used unless a
                // different button is forced.
                ManagerSingleton<TimeManager>.get.StartCoroutine(
                    Utils.DelayedFunction(() =>
                    {
                        onSetFirstSelected(initBttnFocus.gameObject, true);
                        SelectedTreeNode(initBttnFocus);
                    }, 0)
                );
            }
        }
    }

    public void Unsetup()
    {
        // Only hides the panel; lastBttnFocus and the buttons keep their state.
        gameObject.SetActive(false);
    }

    void SelectedTreeNode(UITreeNodeBttn treeNodeBttn)
    {
        // The focus is recorded even for buttons without data, but only buttons with data are
        // forwarded.
        lastBttnFocus = treeNodeBttn;

        if (lastBttnFocus.GetData() != null && onTreeNodeSelected != null)
            onTreeNodeSelected(lastBttnFocus);
    }

    #endregion
}
