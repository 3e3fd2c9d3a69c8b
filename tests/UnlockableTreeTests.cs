using System.Linq;
using MelroTia.UI;
using UnityEngine.EventSystems;
using Xunit;
using static Play;

// The skills app's trees as the start holds them: their nodes bought with talent points through the app's buttons.
public class UnlockableTreeTests : BootFixture
{
    public UnlockableTreeTests() => Assert.Equal(0, Run(1));

    static void Click(UIButtonBase button) => Frames(60, () => button.OnPointerClick(new PointerEventData(null)));

    // The skills app, opened from the phone's menu.
    static UISkills Skills()
    {
        Onboarded();
        RunUntil(() => !UILoading.Get.IsActive);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        var menu = Get<UIMobileMenuPanel>(Assert.IsType<UIMobile>(UIManager.get.currentScreen), "m_menuPanel");
        Click(Get<MobileButtonData[]>(menu, "_buttons").First(b => b.GameStateUI == "GameStateUISkills").Button);
        return Assert.IsType<UISkills>(UIManager.get.currentScreen);
    }

    // A node's button clicked: bought once the confirmation is answered yes, or refused with an error for want of points.
    static bool Buy(UITreeNodeBttn node)
    {
        int errors = NotificationManager.get.GetNotifications(NotificationQueueType.GameError).Count;
        Click(Get<UIButtonBase>(node, "bttn"));
        if (NotificationManager.get.GetNotifications(NotificationQueueType.GameError).Count > errors) return false;
        Frames(30, () => Yes(Assert.IsType<UIAlertPopup>(UIManager.get.popups.GetPopup(PopupType.UIConfirm))));
        return true;
    }

    // The unboxing screenplay's node costs 3 points: refused with 2, learnt with 4 (the screenplay discovered), then its bonus level
    // costs 2; after it nothing is left to buy.
    [Fact]
    public void ScreenplayNodeIsLearntWithTalentPointsAndRefusedWhenShort()
    {
        var node = Skills().GetComponentInChildren<UITreeNodeVerticalBttn>();
        var data = (UnlockableTrees.ScreenplayNodeData)node.GetData();
        var points = Data.talentPoints;
        points.AddTalentPoints(2); // points published videos give (the publishing part's)
        Assert.False(Buy(node));
        Assert.False(data.IsUnlocked);
        Assert.Null(Db.ScreenplayDiscovery.GetByID("Unboxing"));

        points.AddTalentPoints(2);
        Assert.True(Buy(node));
        Assert.True(data.IsUnlocked);
        Assert.NotNull(Db.ScreenplayDiscovery.GetByID("Unboxing"));
        Assert.Equal(1f, points.GetTalentPoints());
        Assert.False(Buy(node));
        points.AddTalentPoints(1);
        Assert.True(Buy(node));
        Assert.Equal((0f, 2), (points.GetTalentPoints(), data.CurrentLvl));
        Assert.False(node.IsAnyPurchaseLeft());
        Assert.Equal(0, Boot.Exceptions);
    }

    // The gaming workbench costs a point a new game lacks; the intro's lesson on the app gives it, and the workbench is bought.
    [Fact]
    public void WorkbenchIsBoughtWithThePointTheIntroGivesAndRefusedBefore()
    {
        var screen = Skills();
        var tabs = Get<System.Collections.Generic.List<UnityEngine.UI.Toggle>>(Get<UICommonTopNavigation>(screen, "topNavigation"), "m_optionToggles");
        Frames(5, () => tabs[1].OnPointerClick(new PointerEventData(null)));
        var workbench = screen.GetComponentInChildren<UITreeNodeHorizontalRootBttn>();
        var tree = (UnlockableTrees.WorkbenchTreeData)workbench.GetData();
        Assert.False(Buy(workbench));
        Assert.False(tree.IsBought);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));

        Db.Variable.SetVariable("intro_block_skills_app", 1); // the intro's lesson on the skills app
        screen = Skills();
        Assert.Equal(1f, Data.talentPoints.GetTalentPoints());
        Assert.True(Buy(screen.GetComponentInChildren<UITreeNodeHorizontalRootBttn>()));
        Assert.True(tree.IsBought);
        Assert.Equal(0f, Data.talentPoints.GetTalentPoints());
        Assert.Equal(0, Boot.Exceptions);
    }
}
