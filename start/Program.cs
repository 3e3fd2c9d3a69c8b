using System;
using System.Globalization;

// The start: boots the game through its Loader and runs the frame loop.
// Options: --frames N (frames after the boot, default 600) | --seconds S (seconds of play after the boot), --dt D (seconds a frame, default 1/60),
// --root DIR (the folder holding assets/, default: found from here upwards), --persistent DIR (saves and prefs).
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 600;
        float dt = 1f / 60f, seconds = -1f;
        string root = null, persistent = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            var v = args[i + 1];
            switch (args[i])
            {
                case "--frames": frames = int.Parse(v); break;
                case "--seconds": seconds = float.Parse(v, CultureInfo.InvariantCulture); break;
                case "--dt": dt = float.Parse(v, CultureInfo.InvariantCulture); break;
                case "--root": root = v; break;
                case "--persistent": persistent = v; break;
                default: Console.Error.WriteLine("Unknown option " + args[i]); return 64;
            }
        }
        if (args.Length % 2 != 0) { Console.Error.WriteLine("Missing value for " + args[^1]); return 64; }
        if (seconds >= 0f) frames = (int)Math.Ceiling(seconds / dt);
        root ??= Boot.FindRoot(Environment.CurrentDirectory) ?? Boot.FindRoot(AppContext.BaseDirectory);
        if (root == null) { Console.Error.WriteLine("No assets/StreamingAssets found; give --root"); return 64; }
        return Boot.Run(root, persistent, frames, dt, quit: true);
    }
}
