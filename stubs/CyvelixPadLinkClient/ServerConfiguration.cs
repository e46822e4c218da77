// Stand-in for the pad maker's link client library (not available): where the pad link server is.
// The host sets it through LorlaRex.CyvelixPadManager.SetServerConfiguration (127.0.0.1 here).
namespace CyvelixPadLinkClient
{
    public static class ServerConfiguration
    {
        public static string Protocol = "http";
        public static string Server = "";
        public static int Port = 80;
        public static string Root = "clinipad";

        public static string BaseURI
        {
            get { return string.Format("{0}://{1}:{2}/{3}/", Protocol, Server, Port, Root); }
        }
    }
}
