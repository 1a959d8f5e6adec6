// The start: does what the Unity player does. It registers the game's scenes, loads one and runs the player
// loop in real time until Application.Quit, which it calls itself once the game time given on the command line has passed.
// Usage: Host [MainMenuScene|MainScene] [seconds] [Con:<host's Steam id>[:PW]], in any order (the game reads the connect argument)
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = Scenes.MainMenuScene;
        float seconds = float.PositiveInfinity;
        foreach (string arg in args)
        {
            if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                seconds = value;
            }
            else if (!arg.Contains(':'))
            {
                scene = arg;
            }
        }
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
        Application.Quit();
        return 0;
    }
}
