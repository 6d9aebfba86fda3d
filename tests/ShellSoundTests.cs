using UnityEngine;
using Xunit;

public class ShellSoundTests
{
    // A spent shell falls under gravity, lands on the ground and plays its clip there, once.
    [Fact]
    public void AFallingShellPlaysItsSoundOnceWhereItLandsOnTheTerrain()
    {
        var game = Boot.Start();
        Player.Step(1f);
        var clip = new AudioClip("Shell_Drop");
        var source = new GameObject(clip.name).AddComponent<AudioSource>();
        source.clip = clip;
        game.soundMgr.soundPack[clip.name] = source.gameObject.AddComponent<SoundMarker>();

        var ground = new GameObject("Ground") { tag = "Terrain" };
        ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 4);
        var shell = new GameObject("Shell");
        shell.transform.position = new Vector3(2, 3, 0);
        shell.AddComponent<Rigidbody>();
        shell.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.1f, 0.05f);
        shell.AddComponent<ShellSound>().audioShell = clip;

        Player.Step(0.6f);
        Assert.False(source.isPlaying);
        Player.Step(0.2f);
        Assert.True(source.isPlaying);
        Assert.Equal(2f, source.transform.position.x, 3);
        Assert.InRange(shell.transform.position.y, 0.5f, 0.6f);

        source.Stop();
        Player.Step(1f);
        Assert.False(source.isPlaying);
        Assert.InRange(shell.transform.position.y, 0.5f, 0.6f);
    }

    // Music asked for by a name the pack lacks does not fault; the pack's music plays after it.
    [Fact]
    public void MusicNotInThePackIsPassedOverWhileMusicPlays()
    {
        var sound = Boot.Start().soundMgr;
        sound.PlayBGM("BGM_UI_1");
        sound.PlayBGM("BGM_Stage_9");
        sound.PlayBGM("BGM_Stage_1");
        Assert.True(sound.soundPack["BGM_Stage_1"].GetComponent<AudioSource>().isPlaying);
    }

    // An effect that plays twice at once plays on a copy of its source; stopping the effects stops both.
    [Fact]
    public void StoppingTheEffectsStopsTheirCopiesToo()
    {
        var sound = Boot.Start().soundMgr;
        var owner = new GameObject("Hero");
        var first = sound.FindSourceCopy("SFX_Fire");
        SoundMgr.PlaySound(owner, first);
        var second = sound.FindSourceCopy("SFX_Fire");
        SoundMgr.PlaySound(owner, second);
        Assert.NotSame(first, second);

        sound.StopEFXSound();
        Assert.False(first.GetComponent<AudioSource>().isPlaying);
        Assert.False(second.GetComponent<AudioSource>().isPlaying);
    }
}
