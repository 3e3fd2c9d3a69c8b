// The engine's part of the start, shared with tests/BootTests.cs: folders, boot assets, the first scene's Loader, the frame loop.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Boot
{
    public static bool Initialized;
    public static int Exceptions;
    static FrameContext context; // the main thread's, from the boot on: what one run of frames posts runs in the next

    // The folder holding assets/StreamingAssets, from the given folder upwards.
    public static string FindRoot(string from)
    {
        for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "assets", "StreamingAssets"))) return d.FullName;
        return null;
    }

    // Boots the game in its first scene, then runs the given frames. 0: initialized and nothing threw; 1: never initialized; 2: an exception was logged.
    public static int Run(string root, string persistent, int frames, float dt, int maxBootFrames = 7200, bool quit = false, Action assets = null)
    {
        EngineHost.Reset(BootAssets.FirstScene);
        EngineHost.DataFolder = Path.Combine(root, "assets");
        EngineHost.StreamingAssetsFolder = Path.Combine(root, "assets", "StreamingAssets");
        EngineHost.ResourcesFolder = Path.Combine(root, "assets", "Resources");
        if (persistent != null) EngineHost.PersistentDataFolder = Path.GetFullPath(persistent);
        if (string.IsNullOrEmpty(MelroTia.GameManager.GameId)) MelroTia.GameManager.GenerateGameId(); // a new game gets its id, as the main menu's "new game" gives it
        Initialized = false;
        Exceptions = 0;
        Application.logMessageReceived += OnLog;
        context = new FrameContext(); // the thread that boots is the main thread: its context, from here on, as the engine's is
        SynchronizationContext.SetSynchronizationContext(context);
        BootAssets.Register();
        assets?.Invoke(); // more project assets (a test's missions...), beside the start's
        RunInitializers(t => t != RuntimeInitializeLoadType.AfterSceneLoad);
        BootAssets.Platform();
        BootAssets.CreateScene();
        RunInitializers(t => t == RuntimeInitializeLoadType.AfterSceneLoad);
        int n = 0;
        for (; !Initialized && n < maxBootFrames && !EngineHost.QuitRequested; n++) Frame(context, dt);
        if (!Initialized)
        {
            Console.Error.WriteLine($"Boot: not initialized after {n} frames");
            return 1;
        }
        Console.WriteLine($"Boot: initialized after {n} frames ({Time.time:0.00} s)");
        for (n = 0; n < frames && !EngineHost.QuitRequested; n++) Frame(context, dt);
        if (quit) Application.Quit();
        Console.WriteLine($"Boot: {n} more frames run, {BootAssets.Summary()}, {Exceptions} exceptions logged");
        return Exceptions == 0 ? 0 : 2;
    }

    // More frames after Run(..., quit: false), as the player goes on playing; first: what the player does before them (on the main thread, as input would).
    public static void Frames(int frames, float dt, Action first = null)
    {
        SynchronizationContext.SetSynchronizationContext(context ??= new FrameContext()); // a run that began without the boot (the first scenes) gets it here
        first?.Invoke();
        for (int n = 0; n < frames && !EngineHost.QuitRequested; n++) Frame(context, dt);
    }

    static void OnLog(string text, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) Exceptions++;
        if (type == LogType.Log && (text == "Initialized successfully" || text.StartsWith("Initialized = True"))) Initialized = true;
    }

    // [RuntimeInitializeOnLoadMethod] methods of the game, which the engine calls once at start-up.
    static void RunInitializers(Func<RuntimeInitializeLoadType, bool> when)
    {
        foreach (var m in typeof(ManagerBase).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is { } a && when(a.loadType)) m.Invoke(null, null);
    }

    static void Frame(FrameContext context, float dt)
    {
        EngineHost.Step(dt);
        context.Pump();
    }

    // Unity's synchronization context: continuations of the game's async methods run on the main thread, once a frame.
    // The game awaits only delays shorter than a frame (the loading screen's): the frame that started one waits for it, up to a second of
    // real time, so a loaded machine plays the same frames as an idle one.
    sealed class FrameContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback d, object s)> queue = new();
        int pending;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override void OperationStarted() => Interlocked.Increment(ref pending);
        public override void OperationCompleted() => Interlocked.Decrement(ref pending);

        public void Pump()
        {
            var end = DateTime.UtcNow.AddSeconds(1);
            while (queue.TryTake(out var w) || Volatile.Read(ref pending) > 0 && queue.TryTake(out w, Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds)))
            {
                try { w.d(w.s); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
