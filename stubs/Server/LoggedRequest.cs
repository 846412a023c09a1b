// Stand-in for the app's game server: one request as the server stand-in received it.
using System.Collections.Generic;

namespace StandIn
{
    public class LoggedRequest
    {
        public string Method;
        public string Path;
        /// <summary>Query parameters, then form fields, then non-standard headers (the first of a name wins).</summary>
        public Dictionary<string, string> Params = new Dictionary<string, string>();
    }
}
