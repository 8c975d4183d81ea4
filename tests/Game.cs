// Test helper: a fresh data folder and a fresh start of the game's singletons, as a new run of
// the program would have, the host's frames, and what the tests read of the screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public static string NewDataFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Restart();
        return dir;
    }

    // The next start of the program: GameManager is made anew and reads its tables and files.
    public static void Restart()
    {
        typeof(GameManager).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    // The next start, with the saved data read back (Init).
    public static GameManager RestartAndInit()
    {
        Restart();
        GameManager.Instance.Init();
        return GameManager.Instance;
    }

    // Runs with the system language set to lang; GameManager is made anew before and after.
    public static T WithLang<T>(string lang, Func<T> run)
    {
        var old = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", lang);
        Restart();
        try { return run(); }
        finally { Environment.SetEnvironmentVariable("LANG", old); Restart(); }
    }

    // The scene was loaded since line `from` of the host's output.
    public static bool Loaded(int from, string scene) => Host.Lines.Skip(from).Contains("[scene] " + scene);

    public static string Text(string path) => Host.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    // A new player starts the stage. Returns the host's line count before the start.
    public static int Play(string scene)
    {
        NewDataFolder();
        int from = Host.Lines.Count;
        Host.Start(scene);
        Host.Wait(1);
        return from;
    }

    // Play, then a touch on the heroine at (-6, -1.7), the finger moved through the points xy
    // (x, y, x, y, ...) and released.
    public static int Draw(string scene, params float[] xy)
    {
        int from = Play(scene);
        Host.Down(-6, -1.7f);
        for (int i = 0; i < xy.Length; i += 2) Host.Move(xy[i], xy[i + 1]);
        Host.Up();
        return from;
    }
}
