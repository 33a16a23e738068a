using LanbeTro.Calbelia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using LanbeTro.Helpers;

namespace LanbeTro.LipLogin
{
    /// <summary>
    /// Opens a browser to the Google site with a random URI asking for consent, 
    /// when the user consents access is sent back to a localhost web server where google will push the request for a code and access token.
    /// </summary>
    public class GoogleLogin
    {
        #region Events...
        public delegate void GoogleLoginStatusEventHandler(object sender, GoogleLoginStatusChangedEventArgs e);
        public event GoogleLoginStatusEventHandler OnGoogleLoginStatusChanged;

        /// <summary>
        /// Does nothing when no handler is attached. PerformCodeExchange calls it through the UI
        /// dispatcher, so handlers run on the UI thread.
        /// </summary>
        private void RaiseGoogleLoginStatusChangedEvent(string idToken, string accessToken)
        {
            // Raise the event by using the () operator.
            if (OnGoogleLoginStatusChanged != null)
            {
                GarlanixTracer.TraceInformation("Notify listeners");
                var eventArgs = new GoogleLoginStatusChangedEventArgs(idToken, accessToken);
                OnGoogleLoginStatusChanged(this, eventArgs);
            }
        }
        #endregion

        #region Variables...
        private const string ClientId = "YOUR_GOOGLE_CLIENT_ID";
        private const string ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET";
        private const string codeChallengeMethod = "S256";
        private const string AuthorizationEndpoint = "https://accounts.google.com/o/oauth2/v2/auth";
        private const string TokenEndpoint = "https://www.googleapis.com/oauth2/v4/token";
        private const string UserInfoEndpoint = "https://www.googleapis.com/oauth2/v3/userinfo";
        private int redirectUriPort = 0;
        private List<HttpListenerThreadPair> _httpListenerPorts;

        #endregion Variables...

        #region Constructor...
        public GoogleLogin()
        {
            _httpListenerPorts = new List<HttpListenerThreadPair>();
        }
        #endregion Constructor...

        #region Methods....

        /// <summary>
        /// Binding to port 0 lets the OS choose a free loopback port. The listener is stopped
        /// before the port is returned, so the caller can bind that port again later.
        /// </summary>
        private static int GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Closes every listener that LoginAsync started and aborts its thread. The list is then
        /// emptied, so a second call does nothing until LoginAsync runs again.
        /// </summary>
        public void AbortLoginAsync()
        {
            foreach(var httpListenerEntry in _httpListenerPorts)
            {
                GarlanixTracer.TraceWarning($"Closing Google login listener (URI:{httpListenerEntry.RedirectUri}) thread");
                httpListenerEntry.Listener.Close();
                httpListenerEntry.ListenerThread.Abort();
            }
            _httpListenerPorts.Clear();
        }

        /// <summary>
        /// Returns at once. The consent flow runs on a new thread and reports only through
        /// OnGoogleLoginStatusChanged. Each call picks a new port and adds one entry for
        /// AbortLoginAsync.
        /// </summary>
        public void LoginAsync()
        {
            var httpListener = new HttpListener();

            //Get a random unused port on the loopback interface.
            redirectUriPort = GetRandomUnusedPort();

            var redirectUri = $"http://{IPAddress.Loopback}:{redirectUriPort}/";

            //Create and run a background thread to process the login request.
            var listenerThread = new System.Threading.Thread(() =>
            {
                Login(httpListener, redirectUri);
            });
            listenerThread.Start();

            // Kept so AbortLoginAsync can close this listener and stop this thread.
            _httpListenerPorts.Add(new HttpListenerThreadPair() { Listener = httpListener, ListenerThread = listenerThread, RedirectUri = redirectUri});
        }

        /// <summary>
        /// Runs on the listener thread. The state ties the browser reply to this request. The code
        /// verifier and its SHA-256 challenge form the PKCE pair: only the challenge goes to the
        /// browser, and the verifier goes only in the token request.
        /// </summary>
        private void Login(HttpListener httpListener, string redirectUri)
        {
            GarlanixTracer.TraceInformation($"Start");

            //Create a random state.
            var state = RandomDataBase64Url(32);

            //Create code verifier.
            var codeVerifier = RandomDataBase64Url(32);

            //Create code challlenge.
            var codeChallenge = Base64UrlencodeNoPadding(Sha256(codeVerifier));        

            // Any HttpListenerException raised in this block, including one from Start, switches
            // to LoginWithTcp with the same redirect URI and port.
            try
            {
                //Add the redirect URL. This URL expects to recieve a login response.
                httpListener.Prefixes.Add(redirectUri);
                GarlanixTracer.TraceInformation($"Listening on URI: {redirectUri}");

                // Started before the browser opens, so the redirect cannot arrive before anything
                // is listening.
                httpListener.Start();

                //Build the URL information to be opened on the browser.
                var authorizationRequest =
                                $"{AuthorizationEndpoint}?response_type=code&scope=email%20profile&redirect_uri={Uri.EscapeDataString(redirectUri)}&client_id={ClientId}&state={state}&code_challenge={codeChallenge}&code_challenge_method={codeChallengeMethod}";
                                
                GarlanixTracer.TraceInformation($"Launching the browser with url: {authorizationRequest}");
                //Call the Google Login Page.
                Process.Start(authorizationRequest);

                //GetContext blocks while waiting for the callback from the browser after the user made a selection.
                HttpListenerContext context = httpListener.GetContext();

                //Once the user has made a selection the login server (Google) will call back with a response that 
                //we need to check for a state match and pull out the code and id token.

                GarlanixTracer.TraceInformation($"Got a HTTP request: {context.Request}");

                // Sends the HTTP output to the browser.
                var response = context.Response;
                // Default page, used when no help page is found. It redirects to the options page
                // after 10 seconds.
                string responseString = "<html><head><meta http-equiv='refresh' content='10;url=https://www.calbelia.com/en-us/product/options'></head><body>Please return to the Options.</body></html>";

                var page = FileHelper.GetPathOfOpenGenericHelpPage("google-success");

                // A local help page, when present, replaces the default text.
                if (!string.IsNullOrWhiteSpace(page) && File.Exists(page))
                {
                    responseString = File.ReadAllText(page);
                }

                GarlanixTracer.TraceInformation("Google response page is : " + responseString);
                var buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
                // This is the UTF-8 byte count, not the character count. It must be set before the
                // body is written.
                response.ContentLength64 = buffer.Length;
                var output = response.OutputStream;
                output.Write(buffer, 0, buffer.Length);
                output.Close();
                // Stopped after the first request, whatever that request holds. Only one redirect
                // is taken per attempt.
                httpListener.Stop();
                GarlanixTracer.TraceInformation($"HTTP server stopped for URI: {redirectUri}");

                //Check for the expected response.
                //The expected response is the three essential tokens in the request.
                //code, state, error
                if (context.Request.QueryString.Get("error") != null)
                {
                    GarlanixTracer.TraceInformation($"OAuth authorization error: {context.Request.QueryString.Get("error")}.");
                    return;
                }
                // Both code and state must be present. The absence of an error alone does not make
                // the reply usable.
                if (context.Request.QueryString.Get("code") == null || context.Request.QueryString.Get("state") == null)
                {
                    GarlanixTracer.TraceInformation("Malformed authorization response. " + context.Request.QueryString);
                    return;
                }
                          
                //Create the code from the query string.
                string code = context.Request.QueryString.Get("code");

                //Get the retuned state from the query string and check against our state created at the begining. If they mis-match
                //then stop.
                var incomingState = context.Request.QueryString.Get("state");
                // A state different from the one sent means the reply is not for this request, so
                // the code is never exchanged.
                if (incomingState != state)
                {
                    GarlanixTracer.TraceInformation($"Received request with invalid state ({incomingState})");
                    return;
                }

                GarlanixTracer.TraceInformation("Authorization code received.");

                // Brings the app back to the front after the browser had focus. WPF windows may
                // only be touched on the dispatcher thread, hence Invoke from this thread.
                Application.Current.Dispatcher.Invoke(() => {
                    if (Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.Activate();
                    }
                });

                #region Code Exchange...
                // Not awaited. Login returns before the tokens arrive, and the outcome is reported
                // only through the event.
                PerformCodeExchange(code, codeVerifier, redirectUri);

                #endregion Code Exchange...
            }
            catch (HttpListenerException)
            {
                GarlanixTracer.TraceWarning($"Google login listener failed with access denied we will try the TCP version.");
                //If we get an acccess denied error we can bypass the restriction and listen for the correct URI using TCP.
                LoginWithTcp(redirectUri);                
            }
            catch (Exception ex)
            {
                httpListener.Close();
                GarlanixTracer.TraceWarning($"Google login listener (URI:{redirectUri}) aborted with exception");
                GarlanixTracer.TraceException(ex);
            }
        }

        /// <summary>
        /// Sends the code with the PKCE verifier and the same redirect URI used in the
        /// authorization request. On success it raises the event with the id and access tokens; on
        /// a web failure it only logs.
        /// </summary>
        private async void PerformCodeExchange(string code, string codeVerifier, string redirectUri)
        {
            GarlanixTracer.TraceInformation($"Exchanging code for tokens, redirectUrl:{redirectUri}");

            //Send the request back to Google inlcuding the new code verifier.
            var tokenRequestBody = $"code={code}&redirect_uri={Uri.EscapeDataString(redirectUri)}&client_id={ClientId}&code_verifier={codeVerifier}&client_secret={ClientSecret}&scope=&grant_type=authorization_code";

            GarlanixTracer.TraceInformation($"Token request:{TokenEndpoint}");

            try
            {
                //Create a webrequest to send back.
                var tokenRequest = (HttpWebRequest)WebRequest.Create(TokenEndpoint);
                tokenRequest.Method = "POST";
                tokenRequest.ContentType = "application/x-www-form-urlencoded";
                tokenRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                byte[] requestBytes = Encoding.ASCII.GetBytes(tokenRequestBody);
                // ContentLength has to be set before GetRequestStream opens the stream.
                tokenRequest.ContentLength = requestBytes.Length;
                Stream stream = tokenRequest.GetRequestStream();
                await stream.WriteAsync(requestBytes, 0, requestBytes.Length);
                stream.Close();

                //Get the response from Google.
                using (WebResponse tokenResponse = await tokenRequest.GetResponseAsync())
                {
                    using (var reader = new StreamReader(tokenResponse.GetResponseStream()))
                    {
                        var responseText = await reader.ReadToEndAsync();
                        GarlanixTracer.TraceInformation("Web response length: " + responseText.Length);

                        //Json that contains:
                        //{
                        //    "access_token":"MTJ2SmMoReQ0PDS5BFC2RDKuUAIqFhN7",
                        //    "token_type":"Bearer",
                        //    "expires_in":3600,
                        //    "refresh_token":"IwOGYzYTlmM2YxOTQ5MGE3YmNmMDFkNTVk"
                        //}
                        var googleTokenInfo = JsonConvert.DeserializeObject<ProviderTokenInfo>(responseText);

                        // The awaits above have no UI synchronization context, so the event is
                        // raised through the dispatcher to reach handlers on the UI thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            RaiseGoogleLoginStatusChangedEvent(googleTokenInfo.IdToken, googleTokenInfo.AccessToken);
                        });
                    }
                }
            }
            catch (WebException wex)
            {
                // Only a ProtocolError carries a server response to read, such as an error JSON
                // with a 400 status. Other statuses, like a timeout, come with no response.
                if (wex.Status == WebExceptionStatus.ProtocolError)
                {
                    var httpResponse = wex.Response as HttpWebResponse;
                    if (httpResponse != null)
                    {
                        GarlanixTracer.TraceError("HTTP: " + httpResponse.StatusCode);
                        using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            string responseText = await reader.ReadToEndAsync();
                            GarlanixTracer.TraceError("Error response:" + responseText);
                        }
                    }
                }
                GarlanixTracer.TraceException(wex);
            }
        }

        /// <summary>
        /// Returns length random bytes as base64url. 32 bytes make 44 base64 characters with one
        /// '=' pad, so 43 remain, the shortest length PKCE allows for a verifier (43 to 128).
        /// </summary>
        private static string RandomDataBase64Url(uint length)
        {
            var RNG = new RNGCryptoServiceProvider();
            var bytes = new byte[length];
            RNG.GetBytes(bytes);

            return Base64UrlencodeNoPadding(bytes);
        }

        /// <summary>
        /// The hash is taken over the verifier's base64url characters, not over the random bytes.
        /// ASCII covers every character they can contain.
        /// </summary>
        private static byte[] Sha256(string inputString)
        {
            var bytes = Encoding.ASCII.GetBytes(inputString);
            using (var sha256 = new System.Security.Cryptography.SHA256Managed())
            {
                return sha256.ComputeHash(bytes);
            }
        }

        /// <summary>
        /// Base64url without padding, for example "a+b/c==" becomes "a-b_c".
        /// </summary>
        private static string Base64UrlencodeNoPadding(byte[] buffer)
        {
            string base64 = Convert.ToBase64String(buffer);

            //convert Base64 to Base64Url by removing padding and replacing characters
            base64 = base64.Replace("+", "-");
            base64 = base64.Replace("/", "_");
            base64 = base64.Replace("=", "");
            return base64;
        }

        /// <summary>
        /// Used when HttpListener cannot be used. It listens on the port of redirectUri and reads
        /// the raw request text. A fresh state and verifier are made because a new browser request
        /// is sent. No HTTP reply goes to the browser; the success page is opened locally instead.
        /// </summary>
        private void LoginWithTcp(string redirectUri)
        {
            GarlanixTracer.TraceInformation($"Start");

            //Create a random state.
            var state = RandomDataBase64Url(32);

            //Create code verifier.
            var codeVerifier = RandomDataBase64Url(32);

            //Create code challlenge.
            var codeChallenge = Base64UrlencodeNoPadding(Sha256(codeVerifier));

            TcpListener listener = null;
            try
            {
                try
                {
                    Console.WriteLine("Starting TCP listener...");
                    // The port is read from this attempt's redirectUri, which a later LoginAsync
                    // does not change.
                    listener = new TcpListener(IPAddress.Loopback, new Uri(redirectUri).Port);
                    listener.Start();

                    //Build the URL information to be opened on the browser.
                    var authorizationRequest =
                                    $"{AuthorizationEndpoint}?response_type=code&scope=email%20profile&redirect_uri={Uri.EscapeDataString(redirectUri)}&client_id={ClientId}&state={state}&code_challenge={codeChallenge}&code_challenge_method={codeChallengeMethod}";

                    GarlanixTracer.TraceInformation("Launching the browser with url: " + authorizationRequest);

                    //Call the Google Login Page.
                    Process.Start(authorizationRequest);

                    //Replicates GetContext in the httpListener when using the tcpListener.

                    //Once the user has made a selection the login server (Google) will call back with a response that 
                    //we need to check for a state match and pull out the code and id token.

                    //Waiting for response from google with either code or error

                    string incomingContext;
                    string code, incomingState;

                    // Each pass accepts one connection. An error, a missing code or state, or a
                    // wrong state ends the login. The loop repeats only when code or state parse
                    // to an empty value.
                    do //we don't want to perpetually wait so loading the google login induces the wait and this loop waits until google returns data either access or denial
                    {
                        //we reset it as a new request is coming in
                        incomingContext = "";

                        GarlanixTracer.TraceInformation("Server is listening on " + listener.LocalEndpoint);
                        //Waiting for connection
                        var socket = listener.AcceptSocket();

                        //receive response
                        GarlanixTracer.TraceInformation("Reading data...");
                        // Only the first Receive, at most 400 bytes, is examined, so code and
                        // state must appear within it.
                        var buffer = new byte[400];
                        int dataReceived = socket.Receive(buffer);
                        // Each byte becomes one char, which matches the ASCII of an HTTP request
                        // line.
                        for (var i = 0; i < dataReceived; i++)
                        {
                            //the response comes in a byte size format so we conver this to characters for easier looking.
                            incomingContext += Convert.ToChar(buffer[i]);
                        }

                        GarlanixTracer.TraceInformation($"Data received: {dataReceived} bytes");

                        // Closed without sending any HTTP response.
                        socket.Close();
                        GarlanixTracer.TraceInformation($"HTTP server stopped for URI: {redirectUri}");

                        //Check for the expected response.
                        //The expected response is the three essential tokens in the request.
                        // code, state, error

                        if (incomingContext.Contains("error"))
                        {
                            GarlanixTracer.TraceInformation($"OAuth authorization error: {incomingContext}.");
                            listener.Stop();
                            return;
                        }
                        else if (!incomingContext.Contains("code") || !incomingContext.Contains("state"))
                        {
                            GarlanixTracer.TraceInformation("Malformed authorization response. " + incomingContext);
                            listener.Stop();
                            return;
                        }


                        //Create the code from the query string.
                        code = ExtractGoogleUrlInfo("?", incomingContext, "code");

                        //Get the retuned state from the query string and check against our state created at the begining. If they mis-match
                        //then stop.
                        incomingState = ExtractGoogleUrlInfo("?", incomingContext, "state");
                        if (incomingState != state)
                        {
                            GarlanixTracer.TraceInformation($"Received request with invalid state ({incomingState})");
                            listener.Stop();
                            return;
                        }
                    }
                    while (string.IsNullOrWhiteSpace(code) || string.IsNullOrWhiteSpace(incomingState));

                    //we will now open a google response page, when there is one, and close the TCP listener
                    var page = FileHelper.GetPathOfOpenGenericHelpPage("google-success");
                    if (!string.IsNullOrWhiteSpace(page) && File.Exists(page))
                    {
                        Process.Start(page);
                    }
                    listener.Stop();

                    GarlanixTracer.TraceInformation("Authorization code received.");

                    Application.Current.Dispatcher.Invoke(() => {
                        if (Application.Current.MainWindow != null)
                        {
                            Application.Current.MainWindow.Activate();
                        }
                    });

                    PerformCodeExchange(code, codeVerifier, redirectUri);
                }
                catch (Exception e)
                {
                    listener?.Stop();
                    GarlanixTracer.TraceWarning($"Google login TCP listener (URI:{redirectUri}) aborted with exception");
                    GarlanixTracer.TraceException(e);
                }
            }
            catch (Exception ex)
            {
                GarlanixTracer.TraceWarning($"Google login listener (URI:{redirectUri}) aborted with exception");
                GarlanixTracer.TraceException(ex);
            }
        }

        /// <summary>
        /// Returns the value of tokenName taken from the text after the first inpTrimChar, without
        /// URL decoding. The value ends at the first space, which drops the " HTTP/1.1" suffix. For
        /// example "GET /?state=ab&amp;code=xy HTTP/1.1" with "code" gives "xy". Returns "" when
        /// the name is absent.
        /// </summary>
        private static string ExtractGoogleUrlInfo(string inpTrimChar, string urlInfo, string tokenName)
        {
            GarlanixTracer.TraceInformation($"Start");
            foreach (var keyValuePair in urlInfo.Substring(urlInfo.IndexOf(char.Parse(inpTrimChar)) + 1)
                                                .Split('&'))
            {
                var pair = keyValuePair.Split('=');
                if (pair[0] == tokenName)
                {
                    return pair[1].Split(' ')[0];
                }
            }
            return "";
        }
        #endregion
    }
}
