// Stand-in of the Facebook sign-in SDK (not available here): only the members LanbeTro calls.
// It builds the login dialog URL from its parameters and answers "me" from the access token it
// was given, without any network.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace Facebook
{
    public class FacebookApiEventArgs : AsyncCompletedEventArgs
    {
        readonly object _result;

        public FacebookApiEventArgs(Exception error, object result) : base(error, false, null)
        {
            _result = result;
        }

        public object GetResultData()
        {
            return _result;
        }
    }

    public class FacebookClient
    {
        public string AppId { get; set; }
        public string AccessToken { get; set; }
        public event EventHandler<FacebookApiEventArgs> GetCompleted;

        public Uri GetLoginUrl(object parameters)
        {
            var query = ((IDictionary<string, object>)parameters)
                .Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value)));
            return new Uri("https://www.facebook.com/dialog/oauth?" + string.Join("&", query));
        }

        /// <summary>
        /// Only "me" is known: its id is the user the access token stands for.
        /// </summary>
        public Task<object> GetTaskAsync(string path)
        {
            return Task.Run(() =>
            {
                IDictionary<string, object> me = new ExpandoObject();
                Exception error = null;
                if (path != "me")
                    error = new ArgumentException("Unknown path: " + path);
                else if (string.IsNullOrEmpty(AccessToken))
                    error = new InvalidOperationException("An active access token must be used to query information about the current user.");
                else
                    me["id"] = AccessToken;
                GetCompleted?.Invoke(this, new FacebookApiEventArgs(error, error == null ? me : null));
                return error == null ? (object)me : null;
            });
        }
    }
}
