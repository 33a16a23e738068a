/*
 * Runs a Facebook popup login and reports its outcome to WPF listeners. GetLoginDialogUrl gives
 * the address to open, and the caller passes each redirect Uri to ExtractSocialAccessCode. On the
 * success page it stores the access token from the fragment on the shared FacebookClient and
 * requests "me". The result comes back through the GetCompleted handler wired in the constructor,
 * which raises OnFacebookLoginStatusChanged on the UI thread with the user id and token.
 */
using Facebook;
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Windows;
using LanbeTro.Calbelia;

namespace LanbeTro.LipLogin
{
    public class FacebookLogin
    {
        public delegate void FacebookLoginStatusEventHandler(object sender, FacebookLoginStatusChangedEventArgs e);
        public event FacebookLoginStatusEventHandler OnFacebookLoginStatusChanged;

        private const string AppId = "YOUR_FACEBOOK_APP_ID";
        private const string ExtendedPermissions = "public_profile,email";
        private const string ResponseType = "code token";
        private const string RedirectUri = "https://www.facebook.com/connect/login_success.html";

        public FacebookClient _facebookClient = new FacebookClient();

        public FacebookLogin()
        {
            _facebookClient.AppId = AppId;
            // The /me request in ExtractSocialAccessCode is not awaited, so this subscription is
            // the only path by which its result reaches listeners.
            _facebookClient.GetCompleted += _facebookClient_GetCompleted;
        }

        /// <summary>
        /// Dispatcher.Invoke blocks until the UI thread has run the lambda, so activation and
        /// listener callbacks happen in order on that thread. Activating the main window brings the
        /// app back to the front after the browser popup. A failure reports InternalServerError
        /// with empty id and token.
        /// </summary>
        private void _facebookClient_GetCompleted(object sender, FacebookApiEventArgs e)
        {
            if (e.Error == null)
            {
                LogiTracer.TraceInformation("Got user id");
                dynamic me = e.GetResultData();

                Application.Current.Dispatcher.Invoke(() =>
                {
                    if(Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.Activate();
                    }
                    RaiseFacebookLoginStatusChangedEvent(HttpStatusCodes.OK, me.id, _facebookClient.AccessToken);
                });
            }
            else
            {
                LogiTracer.TraceWarning("Error: " + e.Error);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.Activate();
                    }
                    RaiseFacebookLoginStatusChangedEvent(HttpStatusCodes.InternalServerError, "", "");
                });
            }
        }

        #region Server Communication

        private void RaiseFacebookLoginStatusChangedEvent(HttpStatusCodes status, string idToken, string accessToken)
        {
            // With no subscribers the status is dropped silently and nothing is logged.
            if (OnFacebookLoginStatusChanged == null) return;

            LogiTracer.TraceInformation(string.Format("Notify listeners - id token:{0}, access token: {1}", idToken, string.IsNullOrEmpty(accessToken) ? "<none>" : "<hidden>"));
            var eventArgs = new FacebookLoginStatusChangedEventArgs(status, idToken, accessToken);
            OnFacebookLoginStatusChanged(this, eventArgs);
        }

        #endregion

        private Uri GenerateLoginUrl()
        {
            LogiTracer.TraceInformation("Start");

            dynamic parameters = new ExpandoObject();
            parameters.client_id = AppId;
            parameters.redirect_uri = RedirectUri;
            parameters.response_type = ResponseType;
            parameters.display = "popup";

            // add the 'scope' only if we have extendedPermissions.
            if (!string.IsNullOrWhiteSpace(ExtendedPermissions))
                parameters.scope = ExtendedPermissions;

            // generate the login url
            var uri = (Uri)_facebookClient.GetLoginUrl(parameters);

            return uri;
        }

        public string GetLoginDialogUrl()
        {
            Uri loginUri = GenerateLoginUrl();
            // Only the path is logged, so query parameters such as client_id and redirect_uri stay
            // out of the trace.
            LogiTracer.TraceInformation("Facebook login url: " + loginUri.AbsolutePath);
            return loginUri.AbsoluteUri;
        }

        /// <summary>
        /// Example: inpTrimChar "#" and urlInfo "#access_token=abc&amp;expires_in=3600" are trimmed
        /// to "access_token=abc&amp;expires_in=3600", split on '&amp;', and the first pair whose
        /// key is access_token yields "abc". Returns "" when no such key exists. char.Parse throws
        /// FormatException unless inpTrimChar is exactly one character.
        /// </summary>
        public static string ExtractFacebookUrlInfo(string inpTrimChar, string urlInfo)
        {
            LogiTracer.TraceInformation("Start");

            var splittedAccessCodes = urlInfo.Trim(char.Parse(inpTrimChar)).Split(char.Parse("&"));

            foreach (var splittedInfo in splittedAccessCodes)
            {
                var keyValues = splittedInfo.Split(char.Parse("="));

                var accessKey = keyValues[0];

                if (accessKey == "access_token")
                {
                    return keyValues[1];
                }
            }
            return "";
        }

        public bool ExtractSocialAccessCode(Uri uri)
        {
            LogiTracer.TraceInformation("Start");

            // check if any error
            if (uri.AbsolutePath == "/connect/login_success.html"
                && !uri.Query.Contains("error")
                )
            {
                _facebookClient.AccessToken = ExtractFacebookUrlInfo("#", uri.Fragment);

                _facebookClient.GetTaskAsync("me");

                // true means only that a token was read and the profile request started. The login
                // outcome arrives later through the event.
                return true;
            }

            return false;
        }
    }

    #region Event argument types
    /// <summary>
    /// Status is OK with the Facebook user id and token, or InternalServerError with both strings
    /// empty.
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
