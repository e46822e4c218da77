/*
 * Exposes the client version, server version and server machine name. Each is fetched from
 * DataAccess on first read and cached in a backing field. A null result is not cached, so the next
 * read calls DataAccess again, and meanwhile the getter returns a fixed error text instead of
 * null.
 */
namespace OblaDor.Sms.XClient.Service
{
    public class SystemDiagnostic
    {
        private string _clientVersion;
        public string ClientVersion
        {
            get
            {
                if (_clientVersion == null)
                    _clientVersion = DataAccess.GetVersionSMSClient();
                return _clientVersion != null ? _clientVersion : "ERR : Indéterminé";
            }
        }

        private string _serverVersion;
        public string ServerVersion
        {
            get
            {
                if (_serverVersion == null)
                    _serverVersion = DataAccess.GetVersionSMSServeur();
                return _serverVersion != null ? _serverVersion : "ERR : Indéterminé";
            }
        }

        private string _serverName;
        public string ServerName
        {
            get
            {
                if (_serverName == null)
                    _serverName = DataAccess.GetServerMachineName();
                return _serverName != null ? _serverName : "ERR : Indéterminé";
            }
        }


    }
}
