using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    /// <summary>
    /// progress is a double; the bool callback reports success.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    /// <summary>
    /// Provides access to all of the underlying native-code operations. Allows different
    /// platform implementations.
    /// </summary>
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration();
        TokenClient CreateTokenClient();
    }

    /// <summary>
    /// Only the auth code and id token requests take serverClientId.
    /// </summary>
    internal interface TokenClient
    {
        string GetEmail();
        string GetAccessToken();
        string GetAuthorizationCode(string serverClientId);
        string GetIdToken(string serverClientId);
    }
}
