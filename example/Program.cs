// The example host: does Unity's part for the game's scripts. It loads the first scene, then
// reads one command a line from standard input (see README) until its end or Application.Quit.
using System;
using System.Globalization;

class Program
{
    static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The game's own classes are found by name in the scene files.
        typeof(GameManager).Assembly.GetTypes();
        Host.Start(args.Length > 0 ? args[0] : "TitleScene");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
            var rest = parts.Length > 1 ? parts[1].Trim() : null;
            var xy = (rest ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "wait": Host.Wait(float.Parse(rest)); break;
                case "down": Host.Down(float.Parse(xy[0]), float.Parse(xy[1])); break;
                case "move": Host.Move(float.Parse(xy[0]), float.Parse(xy[1])); break;
                case "up": Host.Up(); break;
                case "key": Host.Key(rest); break;
                case "click": Host.Click(rest); break;
                case "show": Host.Show(rest); break;
                default: Console.WriteLine("[host] unknown command: " + line); break;
            }
        }
    }
}
