// Trends, streaming and the social app as the project's assets hold them: the random-NPC trend of the day, week curves of calendar trends, popularity colours, streaming curves, the post editor screen.
using System.Collections.Generic;
using System.Linq;
using MelroTia.UI;
using TMPro;
using UnityEngine;

public static partial class BootAssets
{
    // Random NPCs bring one of their trends to a street one day in three, and post about it.
    static void Trends(TrendManager m)
    {
        Set(m, "randomNPCTrends", new List<TrendName> { TrendName.Cats, TrendName.GalaxyDisco });
        Set(m, "randomNPCFrequency", 3);
        Set(m, "randomNPCInstalifeMessage", new List<LocaleKey> { new LocaleKey { key = "_instalife_randomnpc_trend" } });
        var launch = Asset<TrendPopularityCurve>("ArmoredNucleus");
        launch.curves = new List<WeekSetup> { new WeekSetup { WeekSetupId = "launch", timeFrame = new TimeFrame(), curves = new List<CurveSetup> { new CurveSetup {
            trendingCurve = new TrendingCurve { Values = new[] { 5, 4, 4, 3, 2, 2, 1 } }, weight = 1,
            posts = new List<SocialPostData> { new SocialPostData { day = EDayOfWeek.Monday, post = new USocialPost { Locale = new LocaleKey { key = "_instalife_armorednucleus_launch" }, Author = YoutuberID.Blair, Trends = new[] { TrendName.ArmoredNucleus } } } } } } } };
        EngineHost.RegisterResource("TrendPopularityCurves/ArmoredNucleus", launch);
    }

    // The colours of the six popularities, from gray to red.
    static TrendingColors[] TrendColors() => new[] { Color.gray, Color.white, Color.cyan, Color.green, Color.yellow, Color.red }
        .Select(c => new TrendingColors { color1 = c, color2 = c, color3 = c }).ToArray();

    // The streaming balance's curves: the audience over the day (highest at night) and the viewers over a stream.
    static void Streaming(StreamingManager s)
    {
        s.AudienceIndexCurve = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(0.3f, 0.1f), new Keyframe(0.6f, 0.5f), new Keyframe(0.9f, 1f), new Keyframe(1f, 0.3f));
        s.viewersCurve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f));
    }

    // The social app's editor: the photo just taken, its trends, its description and the publish shortcut (a shortcut button prefab). Art is blank.
    static void SocialEditor()
    {
        var editor = Prefab<UIUSocialEditor>("UIUSocialEditor");
        editor.gameObject.AddComponent<Canvas>();
        var data = Set(editor, "_socialData", Asset<UIUSocialData>(nameof(UIUSocialData)));
        Parts(editor, depth: 2);
        var button = Prefab<UICommonShortcutsButton>("ShortcutButton");
        Set(button, "_text", Child<TextMeshProUGUI>(button, "Text").gameObject.AddComponent<LocaleTextReplacerTMP>());
        Parts(button, depth: 0);
        var shortcuts = (UICommonShortcuts)typeof(UIUSocialEditor).GetField("_shortcuts", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(editor);
        Set(shortcuts, "buttonPrefab", Set(shortcuts, "buttonPrefab_keyboard", button));
        var state = Resources.Load<GameStateUIUSocialEditor>("GameStates/GameStateUIUSocialEditor");
        (state.LaunchScreen, state.Data, state.IsFullScreenUI) = (editor, data, true);
    }
}
