/*
 * Defines how identity data is obtained after sign-in. Callers first set what to request, such as
 * email, ID token, auth code, web client id, account name, extra scopes and popup hiding. They
 * then call FetchTokens, whose callback receives an int status, and afterwards read the results
 * through the getters. NeedsToRun tells whether that fetch still has to run, and
 * GetAnotherServerAuthCode requests a further server code through a callback.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using UnityEngine;

    /// <summary>
    /// Internal, so only code within the same assembly can implement or use it; Signout ends the
    /// authenticated session that the getters report on.
    /// </summary>
    internal interface TokenClient
    {
        /// <summary>Gets the email of the authenticated account.</summary>
        string GetEmail();

        /// <summary>Gets the authorization code of the authenticated account.</summary>
        string GetAuthCode();

        /// <summary>Gets the ID token of the authenticated account.</summary>
        string GetIdToken();

        /// <summary>Gets another server authorization code.</summary>
        /// <param name="callback">
        /// Callback. Invoked with the new authorization code.
        /// </param>
        /// <param name="reAuthenticateIfNeeded">If set to <c>true</c>,
        /// if an error is encountered that requires reauthenticating the
        /// user the user will be prompted to do so.
        /// </param>
        void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback);

        /// <summary>Signout this instance.</summary>
        void Signout();

        /// <summary>Sets whether the Auth Code is requested as part of signIn.
        /// </summary>
        void SetRequestAuthCode(bool flag, bool forceRefresh);

        /// <summary>Sets whether the Email is requested as part of signIn.
        /// </summary>
        void SetRequestEmail(bool flag);

        /// <summary>Sets whether the IdToken is requested as part of signIn.
        /// </summary>
        void SetRequestIdToken(bool flag);

        /// <summary>Sets a web client ID for requesting auth codes or ID tokens.
        /// </summary>
        void SetWebClientId(string webClientId);

        /// <summary>Sets the name of the requesting game server's account.
        /// </summary>
        void SetAccountName(string accountName);

        /// <summary>Adds additional OAuth scopes that will be requested as part
        /// of signIn.  Used by the server to retrieve an authentication code.
        /// </summary>
        void AddOauthScopes(string[] scopes);

        /// <summary>Sets whether popups may be shown as part of signIn.
        /// </summary>
        void SetHidePopups(bool flag);

        /// <summary>Returns true the next time signin is called, if the class
        /// was instantiated with reset set to false.
        /// </summary>
        bool NeedsToRun();

        /// <summary>Sign-in to get updates to email, auth code and ID token.
        /// </summary>
        void FetchTokens(Action<int> callback);
    }
}
