using System.Collections.Generic;
using System.Linq;
using DB;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Play;

// A live stream in a new game started in the main menu: the drone's streaming feature bought at the drone store, the streaming shortcut,
// the drone's screenplays and the combo minigame to its result.
public class StreamTests : BootFixture
{
    public StreamTests() => Assert.NotEqual(1, Run(60));

    // The player may stream (the story's live-streaming intro, the drone and its streaming feature) and is asked to, as the hours go by (the
    // HUD's request shows it).
    static void ReadyToStream()
    {
        Creator.NewGameAtHome();
        Onboarded();
        BuyDrone();
        BuyStreaming();
        RunUntil(() => Data.saveGame.streaming_request >= 1f, 6000);
        var request = UIManager.get.uiHUD.GetComponentInChildren<MelroTia.UI.UIHUDStreamingRequest>(); // the HUD shows the request as it grows
        Assert.Equal((int)Data.saveGame.streaming_request, Get<UnityEngine.UI.Slider>(request, "slider").value);
        Assert.False(Get<GameObject>(request, "crashExplosion").activeSelf); // its crash shows only when it drops to nothing
    }

    // The streaming feature, at the drone store's feature counter: its box clicked without the money is refused; with it, it is bought.
    static void BuyStreaming()
    {
        Travel(SceneType.Street_CityCenter);
        float price = Db.ItemData.GetByID("item_dronefeature_streaming").price;
        foreach (bool enough in new[] { false, true })
        {
            if (enough) Money(Data.money.GetMoney() + price);
            float money = Data.money.GetMoney();
            Walk(Vector3.zero);
            Reach("DroneFeatureStore");
            Frames(12, () => Press(InputManager.inputs.Walking.Interact));
            var store = Assert.IsType<MelroTia.APP.UI.Store.UIDronStore>(UIManager.get.currentScreen);
            var box = store.GetComponentsInChildren<UIDronModBox>().Single(b => b.Data.id == "item_dronefeature_streaming");
            Frames(2, () => { box.OnPointerEnter(new PointerEventData(null)); box.OnPointerUp(new PointerEventData(null)); });
            Assert.Equal(enough, Data.drone.IsFeatureUnlocked(DroneFeature.Streaming));
            Assert.Equal(enough ? money - price : money, Data.money.GetMoney());
            Frames(2, () => Press(InputManager.inputs.UI.CancelClick));
        }
        Travel(SceneType.Home_Basic);
    }

    // The streaming shortcut, then the drone's screenplay clicked: the stream's HUD.
    static UIStreaming GoLive()
    {
        Press(InputManager.inputs.Walking.StartStreaming);
        Frames(10);
        Assert.Equal("GameStatePrepareStream", State);
        var drone = (UICaptureVideo)UIManager.get.currentScreen;
        Click(Get<List<UIScreenplayInfoPanel>>(drone.m_preparationPanel, "menuItemsList").Single().GetComponent<UIButtonBase>(), 1);
        RunUntil(() => State == "GameStateChannelStream", 60); // the button's click animation
        Frames(2);
        return (UIStreaming)UIManager.get.currentScreen;
    }

    static List<UIEmojiScore> Emojis(UIStreaming hud) => Get<List<UIEmojiScore>>(hud, "emojiScores");

    // The comment at the top of the chat whose combo is due, if any.
    static UIStreamingPulsationBox Due(UIStreaming hud)
    {
        var chat = Get<List<UIStreamingPulsationBox>>(hud, "chatTexts");
        return chat.Count >= 7 && chat[0] != null && !chat[0].IsResponded() ? chat[0] : null;
    }

    // Boxes in a column, in the given order, each below the one before by its height at least.
    static void OneUnderAnother(IEnumerable<Component> boxes)
    {
        var rects = boxes.Select(b => (RectTransform)b.transform).ToList();
        Assert.All(rects.Zip(rects.Skip(1)), p => Assert.InRange(p.First.localPosition.y - p.Second.localPosition.y, p.First.rect.height, float.MaxValue));
        Assert.All(rects, r => Assert.True(r.rect.height > 0f));
    }

    [Fact]
    public void StreamRunsFromItsShortcutThroughTheCombosToItsResult()
    {
        ReadyToStream();
        (float energy, float money, int engagement) = (Data.energy.CurrentEnergy, Data.money.GetMoney(), Data.subs.SubsEngagement);
        var hud = GoLive();
        Assert.Empty(hud.GetComponentsInChildren<UIStreamingChatText>()); // no comment yet, nor a blank one
        Assert.False(Get<GameObject>(hud, "tutorialPanel").activeSelf); // no tutorial over the stream (nothing opens it)
        Assert.DoesNotContain(hud.GetComponentsInChildren<UICommonUpdateTextEffect>(), e => e.transform.parent == hud.transform); // a count's change shows on its count
        Frames(30); // the rivals take their ranks
        OneUnderAnother(hud.activeStreamers.GetComponentsInChildren<UIStreamingSliderBox>().OrderBy(b => int.Parse(Get<TMPro.TextMeshProUGUI>(b, "rankText").text)));
        RunUntil(() => Due(hud) != null, 3000); // the chat's comments one under another, the due one on top
        var chat = Get<Transform>(hud, "m_chatAnchorPanel").Cast<Transform>().Where(c => c.gameObject.activeSelf).ToList();
        OneUnderAnother(chat);
        Assert.Same(Due(hud).transform, chat[0]);

        // Each comment's combo is answered as it reaches the top of the chat; the stream ends when every emoji is full.
        int donations = 0;
        for (int n = 0; n < 20000 && State == "GameStateChannelStream"; n++)
        {
            if (Due(hud) is { } box)
            {
                donations += box.donationAmount;
                foreach (var a in box.GetCombo()) Press(a);
            }
            Frames(1);
        }
        Assert.Equal("GameStateStreamingResultScreen", State);
        Streaming info = Data.streaming.GetLastStreamingInfo();
        Assert.Equal(4, info.numCompletedEmoji);
        Assert.Equal(1f, info.streamingScore); // every comment answered well
        Assert.Equal(donations, info.donations);
        Assert.Equal("StreamIRL", info.screenplay);
        Assert.Contains(TrendName.IRL, info.trends);
        Assert.True(info.maxViewers > 0 && info.gainedSubs > 0);
        Assert.InRange(info.finalRanking, 1, 7); // among the six rivals shown
        Assert.True(Data.energy.CurrentEnergy < energy);

        // The request is met and the good stream engages the subscribers; the four full emojis' score (4 x 5) raises the screenplay to its second level.
        Assert.Equal(0f, Data.saveGame.streaming_request);
        Assert.Equal(engagement + Data.db.SubsEngagement.GetByID(EngagementAction.StreamHigh).value, Data.subs.SubsEngagement);
        var discovery = Data.db.ScreenplayDiscovery.GetByID("StreamIRL");
        Assert.Equal((2, 0, 1), (discovery.level, discovery.accum_score, discovery.num_videos_total));
        Assert.True(Data.trends.HasTrendBeenUsedToday(TrendName.IRL));

        // The result screen closes: back to free roam, the donations paid, the stream not kept.
        Assert.Equal(money, Data.money.GetMoney());
        Frames(30);
        Press(InputManager.inputs.UI.Cancel);
        Frames(5);
        Assert.Equal("GameStateIdle", State);
        Assert.Equal(money + donations, Data.money.GetMoney());
        Assert.True(info.isCanceled);
        var mood = Get<UnityEngine.UI.Image>(UIManager.get.uiHUD.GetComponentInChildren<UICommonFollowers>(), "subsEngagementIcon"); // the HUD's subscribers' mood, a fifth of engagement each
        Assert.Equal("sprite_gui_hud_subs_icon_" + new[] { "angry", "unhappy", "neutral", "happy", "excited" }[Data.subs.SubsEngagement / 20] + "(Clone)", mood.sprite?.name); // the atlas's copy
        // The subscribers' comment on the good stream, held while the stream's screens hide the HUD, shows on its notices panel in free roam.
        var comments = Enumerable.Range(0, 3).Select(i => LocaleManager.getLiteral("_subsengagement_comment_streamrequest_goodstreaming_" + i)).ToArray();
        RunUntil(() => Notices().Any(comments.Contains), 1200);
        Assert.DoesNotContain(NotificationManager.get.GetNotifications(NotificationQueueType.NotificationHUD), n => comments.Contains(n.text));
        Assert.Equal(0, Boot.Exceptions);
    }

    // A wrong arrow costs the comment's emoji a fifth of its count, the combo streak (back to x1) and energy; clips are kept as the stream
    // goes on; a stream cut short (its cancel confirmed) fails the request: engagement is lost, and moved as far as its score says; the
    // emojis filled so far count for the screenplay, short of a level; its donations are paid.
    [Fact]
    public void WrongArrowsCostTheStreakAndAStreamCutShortFailsTheRequest()
    {
        ReadyToStream();
        int engagement = Data.subs.SubsEngagement;
        var hud = GoLive();
        var stream = (GameStateChannelStream)GameStateManager.get.currentState;
        UIStreamingPulsationBox due = null;
        for (int n = 0; n < 5000 && (due = Due(hud)) is not { emojiIndex2: < 0 } || stream.GetComboBufferMultiplier() < 2
            || Emojis(hud)[due.emojiIndex].scoreState is not { CurrentAmount: > 0 } e || e.IsComplete(); n++)
        {
            if (due != null) foreach (var a in due.GetCombo()) Press(a);
            Frames(1);
        }
        var emoji = Emojis(hud)[due.emojiIndex].scoreState;
        (int amount, float energy) = (emoji.CurrentAmount, Data.energy.CurrentEnergy);
        Press(new[] { InputManager.inputs.UI.DPadLeft, InputManager.inputs.UI.DPAdUp }.First(a => !due.GetCombo().Contains(a)));
        Frames(1);
        Assert.True(due.IsResponded());
        Assert.Equal(amount - Mathf.RoundToInt(amount * 0.2f), emoji.CurrentAmount);
        Assert.Equal(1, stream.GetComboBufferMultiplier());
        Assert.InRange(energy - Data.energy.CurrentEnergy, 1f, 1.01f);
        Frames(30); // the emoji's bar goes down to its count
        var bar = Get<UnityEngine.UI.Slider>(Emojis(hud)[due.emojiIndex], "slider");
        Assert.Equal(emoji.CurrentAmount / 5f, bar.value / bar.maxValue);

        // Each half hour of game time a clip, the first as the video's entry, worth what the audience's bracket gives.
        var clips = Data.streaming.videoCreator.data.clips;
        for (int n = 0; n < 3000 && clips.Count == 0; n++) Frames(1);
        Assert.True(Assert.Single(clips).is_enter);
        Assert.InRange(clips[0].score, 1, 3); // under 1000 viewers

        Press(InputManager.inputs.UI.Cancel);
        Frames(2);
        var popup = (UIAlertPopup)UIManager.get.popups.GetPopup(PopupType.UIConfirm);
        Yes(popup);
        Frames(200); // the angry goodbye
        Assert.Equal("GameStateStreamingResultScreen", State);
        Streaming info = Data.streaming.GetLastStreamingInfo();
        Assert.True(info.streamingScore < 1f);
        Assert.Equal(0f, Data.saveGame.streaming_request);
        var grade = info.streamingScore <= Data.streaming.LowStreamingScore ? EngagementAction.StreamPoor
            : info.streamingScore <= Data.streaming.MidStreamingScore ? EngagementAction.StreamMid : EngagementAction.StreamHigh;
        Assert.Equal(engagement + Data.db.SubsEngagement.GetByID(EngagementAction.StreamingNotDone).value + Data.db.SubsEngagement.GetByID(grade).value,
            Data.subs.SubsEngagement);
        var discovery = Data.db.ScreenplayDiscovery.GetByID("StreamIRL");
        Assert.Equal((1, info.numCompletedEmoji * 5, 1), (discovery.level, discovery.accum_score, discovery.num_videos_total));
        float money = Data.money.GetMoney();
        Frames(30);
        Press(InputManager.inputs.UI.Cancel);
        Frames(5);
        Assert.Equal(money + info.donations, Data.money.GetMoney());
        Assert.Equal(0, Boot.Exceptions);
    }

    // A pad player, back in his saved game from the main menu, streams with the pad alone: its shortcut, the screenplay selected and taken
    // with A, each combo on the pad's buttons, the cancel popup (its yes selected) refused with B, the result closed with B; then a photo:
    // its shortcut, a pose (Y), the shutter (A), the description (A into it, B out of it), published (Y): the feed opens on the post.
    [Fact]
    public void APadStreamsAndTakesAPhoto()
    {
        Creator.NewGameAtHome();
        Onboarded();
        BuyDrone();
        BuyStreaming();
        EndDay();
        var pad = Plug();
        try
        {
            ContinueOnThePad();
            RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive, 3000);
            RunUntil(() => Data.saveGame.streaming_request >= 1f, 6000);
            Button("rightShoulder", 10);
            var drone = Assert.IsType<UICaptureVideo>(UIManager.get.currentScreen);
            Assert.Same(Get<List<UIScreenplayInfoPanel>>(drone.m_preparationPanel, "menuItemsList").Single().gameObject, Selected());
            Button("buttonSouth");
            var hud = Assert.IsType<UIStreaming>(UIManager.get.currentScreen);
            for (int n = 0; n < 20000 && State == "GameStateChannelStream"; n++)
            {
                if (Due(hud) is { } box) foreach (var a in box.GetCombo()) Button(a.bindings.First(b => b.path.StartsWith("<Gamepad>/")).path.Substring(10), 0);
                if (n == 900)
                {
                    Button("buttonEast", 5);
                    Assert.Same(Get<UIButtonBase>(Get<object>(UIManager.get.popups.GetPopup(PopupType.UIConfirm), "m_successButton"), "Button").gameObject, Selected());
                    Button("buttonEast", 5); // the stream goes on
                }
                Frames(1);
            }
            Assert.Equal("GameStateStreamingResultScreen", State);
            Assert.Equal(1f, Data.streaming.GetLastStreamingInfo().streamingScore);
            Frames(30);
            Button("buttonEast", 5);
            Assert.Equal("GameStateIdle", State);

            Button("dpad/right", 30);
            var screen = Assert.IsType<UIPhoto>(UIManager.get.currentScreen);
            Button("buttonNorth", 2);
            Assert.True(PlayerManager.get.animator.GetCurrentAnimatorStateInfo(0).IsName(screen.Poses[0].name));
            Button("buttonSouth", 90);
            var editor = Assert.IsType<UIUSocialEditor>(UIManager.get.currentScreen);
            Assert.Same(Get<UIButtonBase>(editor, "descriptionButton").gameObject, Selected());
            Button("buttonSouth", 40);
            var field = Get<TMPro.TMP_InputField>(editor, "_inputField");
            Assert.True(field.isFocused);
            field.text = "On the pad";
            Button("buttonEast", 5); // out of the field
            Button("buttonNorth", 10);
            Assert.Equal("GameStateUIUSocial", State);
            Assert.Equal("On the pad", Get<TMPro.TextMeshProUGUI>(Selected().GetComponent<UIUSocialPostBox>(), "_text").text);
            Button("buttonEast", 3);
            Assert.Equal("GameStateIdle", State);
            Assert.Equal(0, Boot.Exceptions);
        }
        finally { UnityEngine.InputSystem.InputSystem.RemoveDevice(pad); }
    }
}
