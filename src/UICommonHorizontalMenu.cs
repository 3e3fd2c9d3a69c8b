/*
 * Creates radial menu items under an anchor and picks one of them from a stick direction. Each
 * item's click callback records it as previousItemSelected and broadcasts itemSelectedEvent.
 * SetDirection compares the stick angle with each item's position angle and moves EventSystem
 * selection to the closest match. OnEnable starts a fresh item list and reads the previous
 * capturable game state's screenplays, and OnDisable destroys every item in the list.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICommonHorizontalMenu : MonoBehaviour
{
    [SerializeField]
    private Transform anchorTrans;
    [SerializeField]
    private UICommonRadialMenuItem menuitem;

    [SerializeField]
    private Transform anchorTrendTrans;
    [SerializeField]
    private UICommonTrend trendPrefab;

    public GameEvent itemSelectedEvent;
    public List<UICommonRadialMenuItem> menuItemsList;
    public UICommonRadialMenuItem previousItemSelected;
    private IEnumerable<Pose> noActivePoses;

    private void OnEnable()
    {
        GameStateManager gameFlow = ManagerSingleton<GameStateManager>.get;

        menuItemsList = new List<UICommonRadialMenuItem>();

        if (gameFlow.previousState != null)
        {
            GameStateCapturable capturableState = gameFlow.previousState as GameStateCapturable;
            if (capturableState != null)
            {
                var allScreenplays = capturableState.GetScreenplays();
                var activeScreenplays = capturableState.GetActiveScreenplays();
                allScreenplays.Except(activeScreenplays).ToList();
            }
        }
    }

    private void AddNewMenuItem(Sprite sprite, string label, Pose pose, bool interactable)
    {
        var item = Object.Instantiate(menuitem, anchorTrans);
        // Locked items still receive the callback, but the item's own interactable flag stops
        // OnClickButton from running it; the button, energy box and locked image are set to match
        // below.
        item.Init(sprite, label, pose, () =>
        {
            previousItemSelected = item;
            if (itemSelectedEvent != null) { itemSelectedEvent.data = new UISelectedEventData(); itemSelectedEvent.Broadcast(); }
        }, interactable);

        menuItemsList.Add(item);
        if (interactable)
        {
            item.button.interactable = true;
            item.energyBox.SetActive(true);
            item.lockedImage.SetActive(false);
        }
        else
        {
            item.button.interactable = false;
            item.energyBox.SetActive(false);
            item.lockedImage.SetActive(true);
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < menuItemsList.Count; i++)
        {
            menuItemsList[i].Remove();
        }

        menuItemsList.Clear();
    }

    public void SetDirection(float x, float y)
    {
        if (menuItemsList == null || menuItemsList.Count == 0)
            return;

        Vector2 dir = new Vector2(x, y);

        // Stick deflection under 0.5 forgets the last pick but leaves the EventSystem selection as
        // it is, so pushing the stick again re-selects and re-runs ShowTrends.
        if (dir.magnitude < 0.5f)
        {
            previousItemSelected = null;
            return;
        }

        // Atan2(-x, y) measures from straight up; adding 90 below puts it in the same frame as
        // each item's Atan2(y, x). Example: stick (1, 0) gives -90, plus 90 is 0, which matches an
        // item at anchored position (100, 0). Only items within 15 degrees qualify, and the
        // closest one wins.
        float directionAngle = Mathf.Atan2(-x, y) * Mathf.Rad2Deg;

        UICommonRadialMenuItem itemSelected = null;
        float minAngle = 360;
        foreach (UICommonRadialMenuItem item in menuItemsList)
        {
            RectTransform rectItem = (RectTransform)item.transform;
            float itemAngle = Mathf.Atan2(rectItem.anchoredPosition.y, rectItem.anchoredPosition.x) * Mathf.Rad2Deg;
            float deltaAnglePosItem = Mathf.DeltaAngle(itemAngle, directionAngle + 90);

            if (Mathf.Abs(deltaAnglePosItem) < minAngle)
            {
                if (Mathf.Abs(deltaAnglePosItem) < 15f)
                {
                    itemSelected = item;
                    minAngle = Mathf.Abs(deltaAnglePosItem);
                }
            }
        }

        // Selecting the item that is already selected is skipped; with no item in range, the
        // EventSystem selection is cleared.
        if (itemSelected != null && itemSelected != previousItemSelected)
        {
            itemSelected.button.Select();
            previousItemSelected = itemSelected;

            ShowTrends();
        }
        else if (itemSelected == null && previousItemSelected != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
            previousItemSelected = null;
        }
    }

    private void ShowTrends()
    {
        anchorTrendTrans.destroyAllChildren();
    }

}
