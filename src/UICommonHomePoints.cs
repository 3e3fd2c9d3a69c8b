/*
 * Shows the home setup score. While an item is selected in HouseEditor, it shows the score
 * computed without that item in the current room instead. Start hides the object until the home
 * setup tutorial variable is nonzero, and OnEnable refreshes the text each time it is shown.
 */
using TMPro;
using UnityEngine;

public class UICommonHomePoints : MonoBehaviour
{
    public TextMeshProUGUI points;
    private void OnEnable()
    {
        UpdatePoints();
    }

    private void Start()
    {
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("tutorial_setup_home_done", 0) == 0)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void UpdatePoints()
    {
        if (HouseEditor.Instance.SelectItem != null)
        {
            this.points.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.get.homeSetupManager.CalculateScoreWithoutItem(HouseEditor.Instance.SelectItem.id, HouseEditor.Instance.currentRoom));

        }
        else
        {
            this.points.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.get.homeSetupManager.GetSetupPoints());
        }
    }
}
