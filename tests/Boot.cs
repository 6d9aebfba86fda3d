using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game as the host does: a new player on a data folder, the host's scenes, the boot scene.
static class Boot
{
    public static string NewFolder()
    {
        return Directory.CreateTempSubdirectory("game-test").FullName;
    }

    public static GameMgr Start(string dataFolder = null)
    {
        Player.Reset();
        Application.persistentDataPath = dataFolder ?? NewFolder();
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Boot);
        Player.Frame();
        return GameMgr.Instance;
    }
}
