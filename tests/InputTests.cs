using MelroTia.UI;
using UnityEngine;
using Xunit;
using static Play;

// The player's actions through the start's InputManager: the callbacks the game registers run on them, and a popup freezes those under it.
public class InputTests : BootFixture
{
    [Fact]
    public void APopupFreezesTheCallbacksUnderItUntilItCloses()
    {
        Assert.Equal(0, Run(60));
        Frames(30, () => Press(InputManager.inputs.Walking.ShowPause));
        var pause = Assert.IsType<UIMobileMenu>(UIManager.get.currentScreen);
        Frames(60, () => Get<UIButtonBase>(pause, "m_buttonExitGame").OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
        var popup = Object.FindObjectOfType<UIAlertPopup>();
        Assert.True(popup.gameObject.activeSelf);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // the popup's cancel alone: the pause menu's waits under it
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal("GameStateUIMobileMenu", State);
        Frames(30, () => Press(InputManager.inputs.UI.Cancel)); // the pause menu's again: back to free roam
        Assert.Equal(GameState.GameStateIdle, State);
        Assert.Equal(0, Boot.Exceptions);
    }
}
