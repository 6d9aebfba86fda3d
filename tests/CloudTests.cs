using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GooglePlayGames;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class CloudTests
{
    // Runs a cloud call through the game's frames until its answer arrives.
    static GameDataResponseBody Answer(Action<Action<GameDataResponseBody>> call)
    {
        GameDataResponseBody answer = null;
        call(body => answer = body);
        for (int i = 0; answer == null && i < 1000; i++) Player.Frame();
        Assert.NotNull(answer);
        return answer;
    }

    static bool SignIn(GameMgr game)
    {
        bool? signedIn = null;
        game.gameSigner.SignIn(success => signedIn = success);
        for (int i = 0; signedIn == null && i < 100; i++) Player.Frame();
        return signedIn.Value;
    }

    [Fact]
    public void TheSecondPlayerSeesTheFirstsSaveAsAConflictAndForcedLoadBringsItsCurrency()
    {
        string cloud = Boot.NewFolder(), folderA = Boot.NewFolder(), folderB = Boot.NewFolder();

        // The first player syncs: its session and its save, with the sync time, go up.
        var a = Boot.Start(folderA, cloud);
        Assert.True(SignIn(a));
        a.sgMgr.AddSoftCurrency(4321);
        string sessionA = a.sgMgr.sessionID;
        Assert.Equal(GameDataResponseStatus.SuccessLoadSave, Answer(a.gameSigner.TrySynchronizeWithCloud).status);
        Assert.Equal(sessionA, JsonConvert.DeserializeObject<SessionData>(File.ReadAllText(Path.Combine(cloud, "session.eci"))).sessionID);
        byte[] saveA = File.ReadAllBytes(Path.Combine(cloud, "gundead_save.eci"));
        var cloudSave = JsonConvert.DeserializeObject<Dictionary<string, object>>(Encoding.UTF8.GetString(AES256.Decrypt(saveA)));
        Assert.Equal(4321L, cloudSave["SoftCurrency"]);
        Assert.NotEqual(0L, a.sgMgr.lastSyncTime);
        Assert.Equal(a.sgMgr.lastSyncTime, cloudSave["LastSyncTime"]);

        // The second player's sync comes back Conflicted with the first's save, and changes nothing.
        var b = Boot.Start(folderB, cloud);
        Assert.NotEqual(sessionA, b.sgMgr.sessionID);
        Assert.True(SignIn(b));
        var conflict = Answer(b.gameSigner.TrySynchronizeWithCloud);
        Assert.Equal(GameDataResponseStatus.Conflicted, conflict.status);
        Assert.Equal(saveA, conflict.resData);
        Assert.Equal(0, b.sgMgr.softCurrency);

        // Taking the cloud's save brings the first's currency into the second's save, under its own session.
        string sessionB = b.sgMgr.sessionID;
        Assert.Equal(GameDataResponseStatus.SuccessLoadSave, Answer(b.gameSigner.TryForceLoadCloudToLocal).status);
        Assert.Equal(4321, b.sgMgr.softCurrency);
        Assert.Equal(sessionB, b.sgMgr.sessionID);
        Assert.Equal(sessionB, JsonConvert.DeserializeObject<SessionData>(File.ReadAllText(Path.Combine(cloud, "session.eci"))).sessionID);
        Assert.Equal(4321, Boot.Start(folderB, cloud).sgMgr.softCurrency);
    }

    // A cloud save that does not decrypt is not taken: the forced load says it failed, and the local save stays.
    [Fact]
    public void AForcedLoadOfACloudSaveThatDoesNotDecryptFailsAndKeepsTheLocalSave()
    {
        var game = Boot.Start();
        Assert.True(SignIn(game));
        game.sgMgr.AddSoftCurrency(25);
        File.WriteAllBytes(Path.Combine(PlayGamesPlatform.cloudFolder, "gundead_save.eci"), Encoding.UTF8.GetBytes("not a save"));
        Assert.Equal(GameDataResponseStatus.InternalError, Answer(game.gameSigner.TryForceLoadCloudToLocal).status);
        Assert.Equal(25, game.sgMgr.softCurrency);
    }

    [Fact]
    public void ARefusedSignInAndAnUnreachablePingEachGiveTheirError()
    {
        var game = Boot.Start();
        PlayGamesPlatform.refuseSignIn = true;
        Assert.False(SignIn(game));
        Assert.False(game.gameSigner.authenticated);

        // Signed in, but the internet check's ping cannot reach its address (the broadcast address, which
        // the system refuses to ping): the sync gives the time-out error and nothing goes up.
        PlayGamesPlatform.refuseSignIn = false;
        Assert.True(SignIn(game));
        game.netMgr.pingAddress = "255.255.255.255";
        Assert.Equal(GameDataResponseStatus.TimeoutError, Answer(game.gameSigner.TrySynchronizeWithCloud).status);
        Assert.Empty(Directory.GetFiles(PlayGamesPlatform.cloudFolder));
    }

    [Fact]
    public void AnAchievementThatReachesItsTargetIsCompletedAndReportedWhenSignedIn()
    {
        var game = Boot.Start();
        Assert.True(SignIn(game));
        game.achieveKeeper.KilledZombie(GameEnums.eZombieWalker, 99);
        Assert.Equal(99, game.sgMgr.GetAchieverData("ACH_KILL_ZOMBIE_100").curValue);
        Assert.Equal(0, game.sgMgr.GetAchieverData("ACH_KILL_ZOMBIE_100").dataState);

        game.achieveKeeper.KilledZombie(GameEnums.eZombieRunner, 1);
        Assert.Equal(3, game.sgMgr.GetAchieverData("ACH_KILL_ZOMBIE_100").dataState);
        Assert.Equal(100.0, PlayGamesPlatform.Instance.achievements["ACH_KILL_ZOMBIE_100"]);
    }
}
