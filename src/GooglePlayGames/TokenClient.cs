/*
 * Gives access to email and tokens. Email is available both directly and through a status
 * callback, while an ID token comes only by callback for a server client id.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    internal interface TokenClient
    {
        string GetEmail();

        void GetEmail(Action<CommonStatusCodes, string> callback);

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
