using System.Net;

namespace LanbeTro.LipLogin
{
    /// <summary>
    /// Class to associate a Http listener with a thread.
    /// </summary>
    public class HttpListenerThreadPair
    {
        /// <summary>
        /// The entry AbortLoginAsync uses to close the listener and abort the thread. RedirectUri
        /// appears in its log line.
        /// </summary>
        public string RedirectUri;
        public HttpListener Listener;
        public System.Threading.Thread ListenerThread;     
    }
}
