// Stand-in for the pad link server (a device: not rebuilt).
// Usage: CyvelixPadLinkServer.exe <port> <guid;name;description>...  (listens on 127.0.0.1)
using System;
using System.Linq;

namespace CyvelixPadLinkServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new PadLinkServer(int.Parse(args[0]), "clinipad", args.Skip(1)))
            {
                server.Start();
                Console.WriteLine("Pad link server on http://127.0.0.1:{0}/clinipad/ - Enter to stop.", args[0]);
                Console.ReadLine();
            }
        }
    }
}
