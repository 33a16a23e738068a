using Facebook;
using LanbeTro.Calbelia;
using Newtonsoft.Json;
using System.Windows;
using Application = System.Windows.Application;

namespace LanbeTro.LipLogin
{
    #region Event argument types
    /// <summary>
    /// Carries the HTTP status together with the tokens for Facebook login subscribers.
    /// </summary>
    public class FacebookLoginStatusChangedEventArgs : RoutedEventArgs
    {
        public HttpStatusCodes Status;
        public string IdToken;
        public string AccessToken;

        public FacebookLoginStatusChangedEventArgs(HttpStatusCodes status, string idToken, string accessToken)
        {
            Status = status;
            IdToken = idToken;
            AccessToken = accessToken;
        }
    }
    /// <summary>
    /// Passed to OnGoogleLoginStatusChanged handlers with the tokens from the token endpoint reply.
    /// </summary>
    public class GoogleLoginStatusChangedEventArgs : RoutedEventArgs
    {
        public string IdToken;
        public string AccessToken;

        public GoogleLoginStatusChangedEventArgs(string idToken, string accessToken)
        {
            IdToken = idToken;
            AccessToken = accessToken;
        }
    }
    #endregion
}
