/*
 * Represents one entry in a list of house levels. Show stores the requirement and the focus and
 * select callbacks, then displays either the price or the unlocked marker. OnSelect and OnFocus
 * forward the stored requirement only between Show and Hide, because Hide clears everything and
 * deactivates the object.
 */
using TMPro;
using UnityEngine;
using MelroTia.UI;

public class UIUpgradeHomeButton : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private TextMeshProUGUI price;

    [SerializeField]
    private UIButtonBase button;

    [SerializeField]
    private GameObject unlocked;

    private HouseRequeriments requeriments;
    private HouseDataManager houseMan;

    private System.Action<HouseRequeriments> onFocus;
    private System.Action<HouseRequeriments> onSelected;

    public void Show(HouseRequeriments requeriments, System.Action<HouseRequeriments> onFocus, System.Action<HouseRequeriments> onSelected)
    {
        this.requeriments = requeriments;
        this.houseMan = ManagerSingleton<DataManager>.get.house;
        this.onFocus = onFocus;
        this.onSelected = onSelected;
        this.title.text = requeriments.name.locale;

        // The button is enabled up to the next purchasable level, and later levels stay disabled.
        // Levels above the current one show their price as the plain money value, while the
        // current and lower levels show as unlocked.
        this.button.enabled = requeriments.level <= this.houseMan.NextLevel;
        bool canBuy = requeriments.level > this.houseMan.CurrentLevel;
        if (canBuy)
        {
            SetBuyState();
        }
        else
        {
            SetBoughtState();

        }
    }

    private void SetBoughtState()
    {
        this.unlocked.gameObject.SetActive(true);
        this.price.gameObject.SetActive(false);
    }

    private void SetBuyState()
    {
        this.price.gameObject.SetActive(true);
        this.price.text = this.requeriments.money.ToString();

        this.unlocked.gameObject.SetActive(false);
    }

    public void Hide()
    {
        this.requeriments = null;
        this.houseMan = null;
        this.onFocus = null;
        this.onSelected = null;
        this.gameObject.SetActive(false);
    }

    public void OnSelect()
    {
        if (this.requeriments != null && this.onSelected != null)
        {
            this.onSelected(requeriments);
        }
    }
    public void OnFocus()
    {
        if (this.requeriments != null && this.onFocus != null)
        {
            this.onFocus(requeriments);
        }
    }
}
