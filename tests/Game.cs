// Test helper: a fresh data folder and a fresh start of the game's singletons, as a new run of
// the program would have, and the host's frames.
using System;
using System.IO;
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
}
