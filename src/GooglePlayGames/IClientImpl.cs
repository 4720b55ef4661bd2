/*
 * Platform-specific hooks that build the platform configuration and create a token client for a
 * player id. They also fetch player stats through a native API client pointer and report the
 * result with a status code callback.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient(string playerId, bool reset);

        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, BasicApi.PlayerStats> callback);
    }
}
