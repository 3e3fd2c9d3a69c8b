/*
 * Screen for buying the next house level. Init reads the last purchased and next requirements from
 * the house data, prices the upgrade with the Handyman badge discount, and makes the buy button
 * interactable only when the upgrade can be bought. The button opens a confirmation popup:
 * accepting runs BuyUpgrade, and cancelling refreshes the screen. ExitScreen launches the
 * house-upgraded dialogue when the active home level differs from the last purchased one, and
 * otherwise returns to the idle game state.
 */
using DG.Tweening;
using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.Dialogues;
using MelroTia.UI;
using DB;


public class UIUpgradeHome : UIScreen
{
    [SerializeField]
    private UIButtonBase UIUpgradeHomeButton;
    [SerializeField]
    private TextMeshProUGUI priceText;
    [SerializeField]
    private GameObject noMoney;
    [SerializeField]
    private Image priceImage;
    [SerializeField]
    private Image arrows;

    [Header("Current House")]
    [SerializeField]
    private Image currentHouseImage;
    [SerializeField]
    private TextMeshProUGUI currentHouseName;

    [SerializeField]
    private TextMeshProUGUI currentHouseDesc;
    [SerializeField]
    private TextMeshProUGUI currentWorkshopsText;
    [Header("Next House")]
    [SerializeField]
    private GameObject nextHouseGO;
    [SerializeField]
    private Image nextHouseImage;
    [SerializeField]
    private TextMeshProUGUI nextHouseName;

    [SerializeField]
    private TextMeshProUGUI nextHouseDesc;

    [SerializeField]
    private TextMeshProUGUI nextWorkshopsText;

    [SerializeField]
    private UICommonShortcuts shortcuts;

    [SerializeField]
    private DialogueGraph houseUpgradedDialog;

    private HouseDataManager houseMan;
    private HouseRequeriments currentReq;
    private HouseRequeriments nextReq;
    private int nextUpgradePrice;

    protected override void OnEnable()
    {
        base.OnEnable();
        Init(true);
        // OnDisable removes all listeners, so repeated enables do not stack OnSelected listeners.
        UIUpgradeHomeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnSelected));
        shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back", new System.Action(ExitScreen), true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UIUpgradeHomeButton.onClick.RemoveAllListeners();
        shortcuts.HideShortcut(InputManager.inputs.UI.Cancel);
    }

    private void Init(bool selectFirst)
    {
        this.houseMan = ManagerSingleton<DataManager>.get.house;

        this.currentReq = this.houseMan.GetLastPurchaseReq();
        this.nextReq = this.houseMan.GetNextReq();
        if (this.houseMan.HasNextLevel)
        {
            UIUpgradeHomeButton.gameObject.SetActive(true);
            // The price is the last purchased level's money, reduced by the badge fraction and
            // rounded. For example, money 10000 with a badge value of 0.15 gives 8500.
            nextUpgradePrice = Mathf.RoundToInt(currentReq.money * (1 - ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValueAsDecimal(BadgeType.Handyman)));
            priceText.text = LocaleManager.formatMoney(nextUpgradePrice, 0);

            bool hasMoney = ManagerSingleton<DataManager>.get.money.GetMoney() >= nextUpgradePrice;

            // Buying is blocked while the active home level differs from the last purchased level.
            // The noMoney marker appears only when money is the reason.
            bool levelActive = this.houseMan.GetHomeActiveReq().level == this.houseMan.GetLastPurchaseReq().level;
            if (hasMoney && levelActive)
            {
                UIUpgradeHomeButton.interactable = true;
                priceText.color = Color.white;
                priceImage.color = Color.white;
                noMoney.SetActive(false);
            }
            else
            {
                UIUpgradeHomeButton.interactable = false;
                priceText.color = Color.red;
                priceImage.color = Color.red;
                noMoney.SetActive(!hasMoney);
            }

            SetFirstSelected(UIUpgradeHomeButton.gameObject);
        }
        else
        {
            this.UIUpgradeHomeButton.gameObject.SetActive(false);
            noMoney.SetActive(false);
        }

        this.SetHousesInfo();
    }

    private void OnSelected()
    {

        if (this.houseMan.HasNextLevel)
        {
            var confirm = ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
            confirm.Init(PopupType.UIConfirm, LocaleManager.getLiteral("_ui_buy_you_sure", new string[]
            {
                this.nextUpgradePrice.ToString()
            }), LocaleManager.getLiteral("_ui_shortcuts_accept", Array.Empty<string>()), LocaleManager.getLiteral("_ui_shortcuts_cancel", Array.Empty<string>()), BuyUpgrade, () =>
            {
                Init(true);
            });
        }

    }

    private void BuyUpgrade()
    {

        // Checks that the stored nextReq is still the house manager's next level before calling
        // IncrementHouse. The screen exits only when IncrementHouse reports success.
        if (this.houseMan.HasNextLevel && this.nextReq.level == this.houseMan.NextLevel)
        {
            if (this.houseMan.IncrementHouse())
            {
                Debug.Log(this.nextReq.level.ToString());
                ExitScreen();
            }

        }
    }

    public void OnFocus(HouseRequeriments requeriment)
    {
    }

    /// <summary>
    /// Returns the S limit from the first rank row and the A limit as the second row's limit minus
    /// one, using -1 when a row is missing. HouseA always gets 0 for A.
    /// </summary>
    private (int, int) GetHouseRankIndex(HouseRequeriments requeriments)
    {
        int S = -1;
        int A = -1;
        var ranks = ManagerSingleton<DataManager>.get.db.SetupScore.FillByHouse_Level(requeriments.level);
        if (ranks.Count > 0)
        {
            S = ranks[0].rank_limit;
        }

        if (ranks.Count > 1)
        {
            A = ranks[1].rank_limit - 1;
        }

        if (requeriments.level == HouseLevel.HouseA)
        {
            A = 0;
        }

        return (S, A);
    }

    void SetRank(int rank, Image image, TextMeshProUGUI text)
    {

        // Ranks 0 to 5 map to E through S, and the same index picks the color from
        // trendingPopularityColors. A negative rank leaves the image and text unchanged, and a
        // rank above 5 throws.
        string[] ranks = { "E", "D", "C", "B", "A", "S" };
        if (rank >= 0)
        {
            image.gameObject.SetActive(true);
            image.color = ManagerSingleton<SettingsManager>.get.trendingPopularityColors[rank].color2;
            text.text = LocaleManager.getLiteral("_ui_setup_rank", new string[]
            {
                ranks[rank]
            });
        }
    }

    private void SetHousesInfo()
    {
        // The current house panel is filled only when a last purchased requirement exists.
        if (this.currentReq != null)
        {
            this.currentHouseImage.sprite = this.currentReq.mapIcon;
            this.currentHouseName.text = LocaleManager.getLiteral(this.currentReq.name.key, Array.Empty<string>());

            this.currentHouseDesc.text = LocaleManager.getLiteral(this.currentReq.description.key, Array.Empty<string>());

            this.currentWorkshopsText.text = LocaleManager.formatNumber(this.currentReq.numWorkbenches);
        }

        // With no next level, the next panel and its arrows are hidden. With a next level but no
        // nextReq, the panel is shown but keeps its old content.
        if (this.houseMan.HasNextLevel)
        {
            this.nextHouseGO.SetActive(true);
            if (this.nextReq != null)
            {
                this.nextHouseImage.sprite = this.nextReq.mapIcon;
                this.nextHouseName.text = LocaleManager.getLiteral(this.nextReq.name.key, Array.Empty<string>());

                this.nextHouseDesc.text = LocaleManager.getLiteral(this.nextReq.description.key, Array.Empty<string>());

                this.nextWorkshopsText.text = LocaleManager.formatNumber(this.nextReq.numWorkbenches);
            }
        }
        else
        {
            this.arrows.enabled = false;
            this.nextHouseGO.SetActive(false);
        }
    }

    private void ExitScreen()
    {
        // A mismatch between the active and last purchased levels launches the upgrade dialogue
        // instead of returning to idle. The same check disables the buy button in Init.
        if(houseMan.GetHomeActiveReq().level != houseMan.GetLastPurchaseReq().level)
        {
            GameStateDialogue.LaunchDialogue(houseUpgradedDialog, YoutuberID.None);
        }
        else
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }
}
