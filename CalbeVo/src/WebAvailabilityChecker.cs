using System;
using System.Net;
using CalbeVo.Diagnostic;

namespace CalbeVo
{
    public class WebAvailabilityChecker
    {
        #region Members

        public Uri Uri { get; private set; }

        #endregion

        /// <summary>
        /// Constructeur avec URI.
        /// </summary>
        /// <param name="_uri">Add one uri like https://www.google.fr</param>
        public WebAvailabilityChecker(Uri _uri)
        {
            Uri = _uri;
        }

        /// <summary>
        /// Si le serveur Internet fonctionne.
        /// </summary>
        public bool WebResponse { get { return WebSiteAlive(new Uri("http://www.google.fr"), true); } }

        /// <summary>
        /// Si le site WEB fonctionne.
        /// </summary>
        public bool SiteAlive { get { return WebSiteAlive(Uri); } }

        /// <summary>
        /// Méthode privée pour vérification de site WEB fonctionne. 
        /// </summary>
        private bool WebSiteAlive(Uri _uri, bool trace = false)
        {
            try
            {
                // A HEAD request avoids downloading the body; the system proxy is bypassed.
                var request = WebRequest.Create(_uri);
                request.Method = "HEAD";
                request.Proxy = null;

                using (var response = (HttpWebResponse)request.GetResponse())
                    return (response != null && response.StatusCode == HttpStatusCode.OK);
            }
            catch(Exception ex)
            {
                if (trace)
                {
                    CyvelixLog.Error("Impossible de se connecter au site " + _uri.AbsoluteUri, ex);
                }
                return false;
            }
        }
    }
}
