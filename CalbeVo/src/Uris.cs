/*
 * Holds the addresses of one named application, read from the server register file in the data
 * folder. Any address the file leaves unset falls back to a Default address.
 */
using System;
using System.IO;

namespace CalbeVo
{
    /// <summary>
    /// Adresses d'une application, lues dans le fichier d'enregistrement des serveurs.
    /// </summary>
    public class Uris
    {
        private readonly string _application;

        internal Uris(string application, Uri def)
        {
            // Order matters. Read runs first, the given URI is used only when the file gave no
            // default, and then Cyvelix, Sync and EspaceClient fall back to Default. A file with
            // only LOGIN.SYNC leaves every other address at the passed URI.
            _application = application;
            Read();
            Default = Default ?? def;
            this.Cyvelix = this.Cyvelix ?? Default;
            Sync = Sync ?? Default;
            EspaceClient = EspaceClient ?? Default;
        }

        public Uri Default { get; set; }

        public Uri Cyvelix { get; set; }

        public Uri Sync { get; set; }

        public Uri EspaceClient { get; set; }

        public void Read()
        {
            string dataPath;
            if (!Juliew.Configuration.ReadLocalDatasPath(out dataPath) && !Juliew.Configuration.ReadDatasPath(out dataPath))
                return;

            // A missing file or a malformed URI ends reading silently, and addresses read before
            // the failure are kept.
            try
            {
                string fileName = Path.Combine(dataPath, global::CalbeVo.Net.ServiceFinder.ServerRegisterFileName);
                using (StreamReader reader = new StreamReader(fileName))
                {
                    string application = _application.ToUpper();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Each line must be a name and a URI separated by one space or tab; other
                        // lines are skipped. The name must start with the application name,
                        // ignoring case: LOGIN.SYNC sets Sync, a bare LOGIN sets Default, and
                        // LOGINX is ignored.
                        string[] parts = line.Split(' ', '\t');
                        if (parts.Length != 2)
                            continue;

                        string name = parts[0].ToUpper();
                        if (!name.StartsWith(application))
                            continue;

                        string suffix = parts[0].Substring(_application.Length).ToUpper();
                        Uri uri = new Uri(parts[1].Trim());
                        if (suffix.StartsWith(".CYVELIX"))
                            this.Cyvelix = uri;
                        else if (suffix.StartsWith(".SYNC"))
                            Sync = uri;
                        else if (suffix.StartsWith(".ESPACECLIENT"))
                            EspaceClient = uri;
                        else if (suffix.StartsWith(".DEFAULT") || name == application)
                            Default = uri;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
