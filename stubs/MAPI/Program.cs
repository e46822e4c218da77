// Stand-in for MAPI.exe, the mail sender started by LorlaRex.CyvelixPadManager.SendMailLicenceCyvelixTab
// (outside code). Takes the quoted fields it is given: attachment (empty), recipient, subject, body,
// MAPI flags; writes the message as a .eml file to the outbox folder of the setting "Outbox"
// (MAPI.exe.config, by default the environment variable MAPI_OUTBOX). Sends nothing.
using System;
using System.Configuration;
using System.IO;
using System.Text;

namespace MAPI
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var outbox = Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings["Outbox"] ?? "");
            if (args.Length < 4 || outbox.Length == 0 || outbox.Contains("%"))
            {
                Console.Error.WriteLine("MAPI: usage MAPI.exe \"attachment\" \"recipient\" \"subject\" \"body\" [flags], with an outbox folder (setting Outbox or MAPI_OUTBOX).");
                return 1;
            }

            var mail = new StringBuilder();
            mail.Append("To: ").Append(args[1]).Append("\r\n");
            mail.Append("Subject: ").Append(args[2]).Append("\r\n");
            mail.Append("X-MAPI-Flags: ").Append(args.Length > 4 ? args[4] : "0").Append("\r\n");
            if (args[0].Length > 0)
            {
                mail.Append("X-Attachment: ").Append(args[0]).Append("\r\n");
            }
            mail.Append("Content-Type: text/plain; charset=utf-8\r\n\r\n").Append(args[3]);

            Directory.CreateDirectory(outbox);
            var file = Path.Combine(outbox, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".eml");
            File.WriteAllText(file, mail.ToString(), new UTF8Encoding(false));
            Console.WriteLine(file);
            return 0;
        }
    }
}
