namespace SelbeRa
{
    public static class ServerConfiguration
    {
        public static string Protocol = "http";
        public static string Server = "";
        public static int Port = 80;
        public static string Root = "clinipad";

        public static string BaseURI
        {
            get
            {
                return string.Format("{0}://{1}:{2}/{3}/", Protocol, Server, Port, Root);
            }
        }
    }
}
