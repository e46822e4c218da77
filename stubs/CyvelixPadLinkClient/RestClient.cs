// Stand-in for the pad maker's link client library (not available): the REST calls to the pad link
// server at ServerConfiguration.BaseURI. WebException is left to the callers, which catch it.
using System.Net;
using System.Text;

namespace CyvelixPadLinkClient
{
    public static class RestClient
    {
        public static class DevicesManager
        {
            /// <summary>The devices known to the link server, as a JSON array.</summary>
            public static string GetDevices()
            {
                return Get("devicemanager.getdevices");
            }
        }

        public static class LicenseManager
        {
            /// <summary>The install and licence details of the link server, as JSON.</summary>
            public static string LicenseDetails()
            {
                return Get("licensemanager.licensedetails");
            }
        }

        internal static string Get(string method)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(ServerConfiguration.BaseURI + method);
            }
        }

        internal static byte[] GetBytes(string method)
        {
            using (var client = new WebClient())
            {
                return client.DownloadData(ServerConfiguration.BaseURI + method);
            }
        }

        internal static string Post(string method, string json)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(ServerConfiguration.BaseURI + method, json);
            }
        }

        internal static string Post(string method, byte[] data)
        {
            using (var client = new WebClient())
            {
                return Encoding.UTF8.GetString(client.UploadData(ServerConfiguration.BaseURI + method, data));
            }
        }
    }
}
