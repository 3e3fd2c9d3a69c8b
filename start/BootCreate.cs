// The assets of making videos as the project holds them: the recording's video data and item selection, shared by the capture states,
// the capture camera, the drone's memory of projects, the video editor's data, the published video's result (its cutscene state and its
// screen on the monitor, which the UI manager's monitor view shows); the recording's screenplay with
// its emojis, situations and the cards' emojis, the drone's capture screen, and the home's workbenches (the computer that records and
// edits, the audio and video post-production desks), which a new home comes with.
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.Events;
using Object = UnityEngine.Object;

public static partial class BootAssets
{
    static void Creating()
    {
        var video = Asset<VideoCreationData>(nameof(VideoCreationData));
        video.selectionData = Asset<UIInventorySelectionData>(nameof(UIInventorySelectionData));
        foreach (var n in new[] { "GameStateCaptureVideoPrepare", "GameStateCaptureClip", "GameStateCaptureVideoPoses", "GameStateCaptureVideoResults" })
            Resources.Load<GameStateCaptureVideoBase>("GameStates/" + n).videoData = video;
        foreach (var n in new[] { "GameStateCaptureVideoPrepare", "GameStateCaptureClip" })
            Resources.Load<GameStateCaptureVideoPrepare>("GameStates/" + n).selectionData = video.selectionData;
        Set(Resources.Load<GameStateCaptureVideoPrepare>("GameStates/GameStateCaptureVideoPrepare"), "canCancel", true); // B leaves the preparation, as its cancel shortcut shows (on a pad the shortcut calls nothing itself)
        var stream = Resources.Load<GameStatePrepareStream>("GameStates/GameStatePrepareStream");
        (stream.videoData, stream.selectionData) = (video, video.selectionData);
        Set(Resources.Load<GameStateCaptureVideoPoses>("GameStates/GameStateCaptureVideoPoses"), "captureCamPrefab", Prefab<Camera>("CaptureCamera"));
        var capture = CaptureScreen(video);
        foreach (var n in new[] { "GameStateCaptureVideoPrepare", "GameStateCaptureClip", "GameStateCaptureVideoPoses", "GameStateCaptureVideoResults" })
            Set(Resources.Load<GameStateCaptureVideoBase>("GameStates/" + n), "iuDronPrefab", capture);
        var gameplay = Recording();
        Set(Resources.Load<GameStateCapturable>("GameStates/GameStateCapturableConsole"), "screenplays", new List<Screenplay> { gameplay });
        var memory = Asset<UIDronMemoryData>(nameof(UIDronMemoryData));
        foreach (var n in new[] { "GameStateWorkEditAudio", "GameStateWorkEditVideo", "GameStateUIDroneMemory", "GameStateUIDroneMemorySelection" })
            Resources.Load<GameStateUIGeneric>("GameStates/" + n).Data = memory;
        var editor = Resources.Load<GameStateVideoEditor>("GameStates/GameStateVideoEditor");
        UI(editor, Asset<UIVideoEditorData>(nameof(UIVideoEditorData)));
        (editor.IsFullScreenUI, editor.EditorEnergyCost) = (true, 10f);
        var result = Asset<UIVideoResultData>(nameof(UIVideoResultData));
        Resources.Load<GameStateVideoEditionResult>("GameStates/GameStateVideoEditionResult").Data = result;
        State<GameStateVideoEditionResult>("GameStatePublishVideo", s => s.Data = result);
        var reaction = Screen<UIVideoReaction>(); // the published video's upload and likes, on the computer's monitor
        (reaction.StartDelay, reaction.UploadBarTime, reaction.LikesTime) = (0.5f, 2f, 3f);
        foreach (var n in new[] { "GameStateVideoEditionResult", "GameStatePublishVideo" }) Set(Resources.Load<GameStateVideoEditionResult>("GameStates/" + n), "monitorScreenUI", reaction);
        Resources.Load<GameStateUIGeneric>("GameStates/GameStateUICharCreation").EnableCancel = false; // a new character is not cancelled
        Editing(memory, (UIVideoEditorData)editor.Data, result);
        Workbenches(memory, (UIVideoEditorData)editor.Data, result);
        Character();
    }

    // The UI manager's monitor view, off until a screen shows on a monitor: its camera renders the screen to the texture the monitors show.
    static void Monitor(UIManager m)
    {
        var monitor = m.monitorScreens;
        monitor.screenTexture = new RenderTexture(512, 288, 16) { name = "MonitorScreen" };
        monitor.screenContentMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "MonitorScreen", mainTexture = monitor.screenTexture };
        monitor.monitorRender = EngineHost.CreatePrefab("MonitorRender", m.transform);
        EngineHost.CreatePrefab("MonitorCamera", monitor.monitorRender.transform).AddComponent<Camera>().targetTexture = monitor.screenTexture;
        monitor.monitorRender.SetActive(false);
    }

    static Emoji fun, laugh;

    // The gameplay screenplay a new game knows (one level: three situations, a hand of one card, as a new game has one middle card; two
    // emojis to fill), its emojis and its situations: the opening and closing ones ask for laughs, the middle ones for fun.
    static Screenplay Recording()
    {
        (fun, laugh) = (Emoji("Fun"), Emoji("Laugh"));
        var gameplay = Asset<Screenplay>("Gameplay");
        (gameplay.discoveryType, gameplay.channelType, gameplay.channelMode, gameplay.trend) = (ScreenplayDiscoveryType.AlwaysAvailable, ChannelType.utube, ChannelMode.Gaming, TrendName.Shooter);
        (gameplay.screenplayName, gameplay.numItemUsesRequiredMin, gameplay.numItemUsesRequiredMax) = (new LocaleKey { key = "_screenplay_gameplay" }, -1, -1);
        gameplay.levels = new List<ScreenplayLevel> { new ScreenplayLevel { level = 1, energyCost = 10, timeCostHr = 2, reactTime = 4, nReactEvts = 3, cardsHand = 1,
            viewsSubsMult = 1f, viewsOrganicMult = 1f, subsEngageMult = 1f, emojisAmount = new[] { new EmojiAmount(fun, 2), new EmojiAmount(laugh, 2) }, subsEngagement = new SubsEngageIncrement() } };
        EngineHost.RegisterResource("Screenplays/" + gameplay.name, gameplay);
        foreach (var (type, i, emoji) in new[] { (ReactionType.Start, 0, laugh), (ReactionType.Mid, 0, fun), (ReactionType.Mid, 1, fun), (ReactionType.End, 0, laugh) })
        {
            var situation = Asset<ReactionEvent>($"Gameplay{type}{i}");
            (situation.reactionName, situation.reactionType, situation.screenplayLevelMax) = (new LocaleKey { key = $"_situation_gameplay_{type}{i}".ToLowerInvariant() }, type, 5);
            (situation.emojies, situation.screenplaysValid) = (new List<EmojiAmountOp> { new EmojiAmountOp(emoji, 1, false) }, new List<Screenplay> { gameplay });
            EngineHost.RegisterResource("ReactionEvents/" + situation.name, situation);
        }
        return gameplay;
    }

    static Emoji Emoji(string name)
    {
        var emoji = Asset<Emoji>(name);
        emoji.emojiName = new LocaleKey { key = "_emoji_" + name.ToLowerInvariant() };
        EngineHost.RegisterResource("Emojis/" + name, emoji);
        return emoji;
    }

    // An emoji's score: its slider fills in hundredths of its goal; its mark of a focused card's gain grows with the gain, green for a gain,
    // red for a loss, unseen when hidden.
    static UIEmojiScore EmojiScore(Component parent, string name)
    {
        var score = Parts(Child<UIEmojiScore>(parent, name), 1);
        Get<Slider>(score, "slider").maxValue = 100f;
        var mark = Get<UIEmojiScoreAlert>(score, "iconAlert");
        foreach (var (field, size) in new[] { ("MinAlertSize", 24f), ("MaxAlertSize", 64f) }) Set(mark, field, size);
        foreach (var (field, colour) in new[] { ("goodColor", Color.green), ("badColor", Color.red), ("hiddenColor", Color.clear) }) Set(mark, field, colour);
        return score;
    }

    // The cards (held beside the phone's collection) play in the gameplay screenplay: each gives two of an emoji.
    static void Cards(Screenplay gameplay)
    {
        foreach (var (name, emoji) in new[] { ("Laugh", laugh), ("Wow", fun), ("Cry", laugh) })
        {
            var card = Resources.Load<Reaction>("Reactions/" + name);
            (card.emojis, card.screenplaysValid) = (new[] { new EmojiAmount(emoji, 2) }, new List<Screenplay> { gameplay });
        }
    }

    // The drone's capture screen: the preparation panel (a button per screenplay), the recording panel (room for three cards in hand, each
    // its own button; the situation's countdown, the emojis to fill, the clips made) and the result panel (the clips, keep or discard).
    static UICaptureVideo CaptureScreen(VideoCreationData video)
    {
        var screen = Screen<UICaptureVideo>();
        screen.videoData = video;
        var panel = screen.m_preparationPanel;
        Set(panel, "videoData", video);
        Set(panel, "selectionData", video.selectionData);
        InfoPanel(Get<UIItemInfoPanel>(panel, "UIItemInfoPanel")); // the picked item's info
        var choice = Parts(Prefab<UIScreenplayInfoPanel>("ScreenplayButton"), 0); // a screenplay's button: clicked, it is recorded
        Clickable(choice, choice.OnClick);
        Set(panel, "m_preparationButton", choice.gameObject);
        var hand = Get<UIReactionOptions>(screen.m_vodGamePanel, "UIReactionOptions");
        var cards = Enumerable.Range(0, 3).Select(i =>
        {
            var card = Parts(Child<UIReaction>(hand, "Card" + i), 1);
            card.gameObject.AddComponent<Canvas>();
            card.gameObject.AddComponent<RectTransform>();
            foreach (var effect in new[] { "posEffect", "posBuffEffect" }) // shown once the card is chosen (the buff's, if it has one): a burst that plays once, then turns off
            {
                var burst = Get<GameObject>(card, effect).AddComponent<ParticleSystem>().main;
                (burst.loop, burst.duration, burst.stopAction) = (false, 0.5f, ParticleSystemStopAction.Disable);
                Get<GameObject>(card, effect).SetActive(false);
            }
            UnityEventTools.AddPersistentListener(Set(card, "bttn", card.gameObject.AddComponent<UIButtonBase>()).onClick, card.OnSelected);
            UnityEventTools.AddPersistentListener(card.GetComponent<UIButtonBase>().onEnter, card.OnFocusIn); // focused (the mouse over it, the pad's choice), it shows what it plays
            return card;
        }).ToArray();
        Set(hand, "reactions", cards);
        Set(Get<UICardBender>(hand, "UiCardBender"), "cards", cards.Select(c => c.GetComponent<RectTransform>()).ToArray());
        Get<GameObject>(Get<UIReactionEvent>(screen.m_vodGamePanel, "UIReactionEvent"), "panel").AddComponent<Animator>(); // the situation's panel, animated in and out
        Get<Slider>(Get<UIReactionEvent>(screen.m_vodGamePanel, "UIReactionEvent"), "countdownSlider").maxValue = 100f; // the situation's time left, in hundredths of its time
        var made = Get<UIVideoClipGeneration>(screen.m_vodGamePanel, "UIVideoClipGeneration"); // a clip made: its label (good, medium or bad) shows with it
        foreach (var label in new[] { "labelResultGood", "labelResultMedium", "labelResultBad" }) Get<GameObject>(made, label).transform.SetParent(Get<UICommonClip>(made, "UICommonClipGen").transform, false);
        Set(Get<UIEmojisScore>(screen.m_vodGamePanel, "UIEmojisScore"), "UIEmojiScores", Enumerable.Range(0, 2).Select(i => EmojiScore(screen.m_vodGamePanel, "Emoji" + i)).ToArray());
        var kept = Clip(Get<UICommonClip>(screen.m_resultPanel, "_prefabClip")).GetComponent<UIButtonBase>(); // a recorded clip, only shown: selected, not clicked
        Set(kept, "_waitForAnimation", false);
        Complete(screen);
        return screen;
    }

    // A screen's parts as its prefab holds them: each part's event slots hold the project's events; each shortcut bar makes its buttons from
    // one shortcut button prefab (its label and its icon); each keyboard scroll moves its list's content with its two arrow buttons; an item
    // a part shows is content loaded later, not a part of the screen.
    static void Complete(Component screen)
    {
        foreach (var part in screen.GetComponentsInChildren<MonoBehaviour>(true))
            if (part.GetType().Assembly == typeof(ManagerBase).Assembly) Events(part);
        var button = shortcutButton ? shortcutButton : shortcutButton = ShortcutButton();
        foreach (var bar in screen.GetComponentsInChildren<UICommonShortcuts>(true))
            foreach (var f in new[] { "buttonPrefab", "buttonPrefab_keyboard", "buttonPrefabLeft" }) Set(bar, f, button);
        foreach (var scroll in screen.GetComponentsInChildren<UICommonScrollRect_keyboard>(true))
        {
            var rect = Get<ScrollRect>(scroll, "scrollRect");
            if (rect != null && rect.content == null) rect.content = Child<RectTransform>(rect, "Content");
            foreach (var arrow in new[] { "bttnBack", "bttnNext" })
                if (Get<Button>(scroll, arrow) is Button b && b.targetGraphic == null) b.targetGraphic = b.gameObject.AddComponent<Image>();
        }
        foreach (var item in screen.GetComponentsInChildren<Item>(true)) Object.DestroyImmediate(item.gameObject, true);
        foreach (var clip in screen.GetComponentsInChildren<UICommonClip>(true)) Clip(clip);
    }

    // A clip's picture, score and links (three in, three out), itself a button.
    static UICommonClip Clip(UICommonClip clip)
    {
        if (clip.LeftConnections.Count > 0) return clip;
        Parts(clip, 0);
        foreach (var side in new[] { "In", "Out" })
            (side == "In" ? clip.LeftConnections : clip.RightConnections).AddRange(Enumerable.Range(0, 3).Select(i => EngineHost.CreatePrefab(side + i, clip.transform)));
        if (!clip.GetComponent<UIButtonBase>()) clip.gameObject.AddComponent<UIButtonBase>();
        return clip;
    }

    static UICommonShortcutsButton shortcutButton;

    // The shortcut bars' button prefab (its label and icon), clicked as its key is pressed.
    static UICommonShortcutsButton ShortcutButton()
    {
        var button = Prefab<UICommonShortcutsButton>("ShortcutButton");
        button.gameObject.AddComponent<RectTransform>();
        Set(button, "_text", Child<TMPro.TextMeshProUGUI>(button, "Text").gameObject.AddComponent<LocaleTextReplacerTMP>());
        Clickable(button, button.OnClick); // clicked, as its key
        Unreached(button.GetComponent<UIButtonBase>()); // pressed by its key
        return Parts(button, 0);
    }
}
