using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game as the host does: a new player on a data folder, Google Play Games' saved games in a cloud
// folder (a fresh one unless given) with sign-in allowed, the host's scenes (the ping at 127.0.0.1), the boot
// scene.
static class Boot
{
    public static string NewFolder()
    {
        return Directory.CreateTempSubdirectory("game-test").FullName;
    }

    public static GameMgr Start(string dataFolder = null, string cloudFolder = null)
    {
        Player.Reset();
        Application.persistentDataPath = dataFolder ?? NewFolder();
        PlayGamesPlatform.cloudFolder = cloudFolder ?? NewFolder();
        PlayGamesPlatform.refuseSignIn = false;
        RewardServer.Start(Path.Combine(Application.persistentDataPath, "grants.txt"));
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Boot);
        Player.Frame();
        return GameMgr.Instance;
    }
}
