// The host's part of the Unity player: what each scene holds, as the game's scenes would give it.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string Boot = "Scene_Boot";

    public static void Register()
    {
        SceneManager.Register(Boot, () =>
        {
            new GameObject("GameMgr").AddComponent<GameMgr>();
        });
    }
}
