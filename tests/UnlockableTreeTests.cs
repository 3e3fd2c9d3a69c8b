using System.Linq;
using MelroTia.UI;
using UnityEngine.EventSystems;
using Xunit;
using static Play;

// The skills app's trees as the start holds them: their nodes bought with talent points through the app's buttons.
public class UnlockableTreeTests : BootFixture
{
    // The skills app, opened from the phone's menu.
    static UISkills Skills()
    {
        Onboarded();
        RunUntil(() => !UILoading.Get.IsActive);
        Frames(30, () => Press(InputManager.inputs.Walking.ShowMobile));
        return Assert.IsType<UISkills>(App("GameStateUISkills"));
    }

    // A node's button clicked: bought once the confirmation is answered yes, or refused with an error for want of points.
    static bool Buy(UITreeNodeBttn node)
    {
        int errors = NotificationManager.get.GetNotifications(NotificationQueueType.GameError).Count;
        Click(Get<UIButtonBase>(node, "bttn"));
        if (NotificationManager.get.GetNotifications(NotificationQueueType.GameError).Count > errors) return false;
        Yes(Assert.IsType<UIAlertPopup>(UIManager.get.popups.GetPopup(PopupType.UIConfirm)));
        return true;
    }

    // The unboxing screenplay's node costs 3 points: refused to a new game, which has none; a video published at the home's video desk
    // gives its points, and the node is learnt with them (the screenplay discovered).
    [Fact]
    public void ScreenplayNodeIsLearntWithThePointsOfAPublishedVideoAndRefusedBefore()
    {
        Assert.NotEqual(1, Run(60));
        Creator.NewGameAtHome();
        var node = Skills().GetComponentInChildren<UITreeNodeVerticalBttn>();
        var data = (UnlockableTrees.ScreenplayNodeData)node.GetData();
        Assert.False(Buy(node));
        Assert.False(data.IsUnlocked);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));
        Frames(30, () => Press(InputManager.inputs.UI.Cancel));

        BuyDrone();
        Creator.PublishAtTheVideoDesk(Creator.Record());
        Frames(300);
        Frames(10, () => Press(InputManager.inputs.UI.TapClick)); // the result, seen
        float points = Data.talentPoints.GetTalentPoints();
        Assert.True(Buy(Skills().GetComponentInChildren<UITreeNodeVerticalBttn>()));
        Assert.True(data.IsUnlocked);
        Assert.NotNull(Db.ScreenplayDiscovery.GetByID("Unboxing"));
        Assert.Equal(points - 3f, Data.talentPoints.GetTalentPoints());
        Assert.Equal(0, Boot.Exceptions);
    }

    // The gaming workbench costs a point a new game lacks; the intro's lesson on the app gives it, and the workbench is bought.
    [Fact]
    public void WorkbenchIsBoughtWithThePointTheIntroGivesAndRefusedBefore()
    {
        Assert.Equal(0, Run(1));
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
