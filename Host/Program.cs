// The start: does what the Unity player does. It registers the game's scenes, loads one and runs the player
// loop in real time until Application.Quit or until the game time given on the command line has passed.
// Usage: Host [MainMenuScene|MainScene] [seconds]
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 && !args[0].Contains(":") ? args[0] : Scenes.MainMenuScene;
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : float.PositiveInfinity;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Stopwatch clock = Stopwatch.StartNew();
        while (!Engine.QuitRequested && Time.unscaledTime < seconds)
        {
            Engine.RunFrame();
            int ahead = (int)(Time.unscaledTime * 1000f - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
        return 0;
    }
}
