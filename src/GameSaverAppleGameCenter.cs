using UnityEngine;

#if UNITY_IPHONE
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
#endif
using System;

public class GameSaverAppleGameCenter : IPlaySaver
{
    public GameSaverAppleGameCenter()
    {
    }
    
    #region implemented abstract members of IPlaySaver
    public void ShowGameData(System.Action<GameDataResponseBody> callback)
    {
    }
    
    public void SaveGameData(string thatName, byte[] savedData, long playedTime, System.Action<GameDataResponseBody> callback)
    {
    }
    
    public void LoadGameData(string thatName, System.Action<GameDataResponseBody> callback)
    {
    }
    #endregion
}
