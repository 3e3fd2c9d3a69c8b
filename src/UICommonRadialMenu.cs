/*
 * Uses the same direction-based selection as the horizontal menu, plus a directionSignal transform
 * rotated to follow the stick. Items are created with only sprite, label and pose, so they carry
 * no click action and OnClickButton does nothing for them. OnEnable starts an empty list, and
 * OnDisable destroys every item in it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UICommonRadialMenu : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private int numOfElements;

    [SerializeField, Space]
    private Transform anchorTrans;
    [SerializeField]
    private UICommonRadialMenuItem menuitem;

    [SerializeField]
    private Transform directionSignal;

    [SerializeField]
    private Transform anchorTrendTrans;
    [SerializeField]
    private UICommonTrend tagPrefab;

    private List<UICommonRadialMenuItem> menuItemsList;
    public UICommonRadialMenuItem previousItemSelected;

    private void OnEnable()
    {
        PlayerManager player = ManagerSingleton<PlayerManager>.get;

        menuItemsList = new List<UICommonRadialMenuItem>();
    }

    private void AddNewMenuItem(Sprite sprite, string label, Pose pose)
    {
        var item = Instantiate(menuitem, anchorTrans);
        item.Init(sprite, label, pose);
        menuItemsList.Add(item);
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

        // Below 0.5 deflection the signal keeps its last rotation and only previousItemSelected is
        // reset.
        if (dir.magnitude < 0.5f)
        {
            previousItemSelected = null;
            return;
        }

        // Angle from straight up, counterclockwise positive. Stick (0, 1) gives 0, so the signal
        // keeps its rest rotation, and the +90 below gives 90, which matches an item at anchored
        // position (0, 100). Within 15 degrees, the closest item wins.
        float directionAngle = Mathf.Atan2(-x, y) * Mathf.Rad2Deg;

        directionSignal.localRotation = Quaternion.Euler(0, 0, directionAngle);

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
        // Clears all children of the trend anchor each time a new item is selected.
        anchorTrendTrans.destroyAllChildren();
    }
}
