// The start: the Unity player's part. It points the save at --data and Google Play Games' saved games at
// --cloud, starts the reward server on the grants file of --grants, registers the scenes, loads the boot
// scene and runs frames, reading typed commands from standard input.
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(Option(args, "--data", "data"));
        PlayGamesPlatform.cloudFolder = Path.GetFullPath(Option(args, "--cloud", "cloud"));
        RewardServer.Start(Path.GetFullPath(Option(args, "--grants", "grants.txt")));
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Boot);
        Player.Run(Console.In);
    }

    static string Option(string[] args, string name, string fallback)
    {
        int i = Array.IndexOf(args, name);
        return (0 <= i && i + 1 < args.Length) ? args[i + 1] : fallback;
    }
}
