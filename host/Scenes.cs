// The host's part of the Unity player: what each scene holds, as the game's scenes would give it.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string Boot = "Scene_Boot";
    // This machine, for the internet check's ping (the game names 8.8.8.8); NetMgr is made in GameMgr's
    // Awake, so its inspector value is set once the boot scene has woken.
    public const string PingAddress = "127.0.0.1";

    // The clips of the game's sound pack: the music and the effects that the game's objects play.
    static readonly string[] sounds = { "BGM_UI_1", "BGM_Stage_1", "BGM_Stage_2", "SFX_Fire", "SFX_Shell", "SFX_Explosion" };

    public static void Register()
    {
        Prefabs.Register();
        Stages.Register();
        Menu.Register();
        SceneManager.Register(Boot, () => SceneBuilder.Make<GameMgr>("GameMgr", null, game =>
        {
            game.soundMgr = SceneBuilder.Make<SoundMgr>("SoundMgr", game.transform);
            foreach (var sound in sounds)
            {
                var source = new GameObject(sound).AddComponent<AudioSource>();
                source.clip = new AudioClip(sound);
                source.transform.SetParent(game.soundMgr.transform);
            }
        }).netMgr.pingAddress = PingAddress);
    }
}
