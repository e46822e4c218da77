// Stand-in for the SMS server: starts SmsServerHost on 127.0.0.1 and serves until Enter is pressed.
//   SmsServer [port] [web accounts file, "login;password;credit" a line]
using System;

namespace SmsServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8734;
            using (var host = SmsServerHost.Start(port, new SmsServer(args.Length > 1 ? args[1] : null)))
            {
                Console.WriteLine("SMS server stand-in listening at " + host.BaseAddress);
                Console.ReadLine();
            }
        }
    }
}
