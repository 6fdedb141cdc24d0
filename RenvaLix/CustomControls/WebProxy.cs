/*
 * Sends every request through the one proxy URI given to the constructor, whatever the
 * destination, and never bypasses any host; Credentials is held for callers to set.
 */
using System;
using System.Net;

namespace RenvaLix.CustomControls
{
    public class WebProxy : IWebProxy
    {
        private readonly Uri _proxyUri;

        public ICredentials Credentials { get; set; }

        public WebProxy(Uri proxyUri)
        {
            _proxyUri = proxyUri;
        }

        public Uri GetProxy(Uri destination)
        {
            return _proxyUri;
        }

        public bool IsBypassed(Uri host)
        {
            return false;
        }
    }
}
