// Stand-in for the SMS server: hosts one SmsServer on net.tcp://127.0.0.1:<port>/ with the
// endpoints Admin, EnvoiSMS and NetResponsive (the client combines the first two with the address
// of the servers register and puts the last at the root of that address).
using System;
using System.ServiceModel;
using PeltaTro.Sms;

namespace SmsServer
{
    public sealed class SmsServerHost : IDisposable
    {
        private readonly ServiceHost _host;

        private SmsServerHost(ServiceHost host, Uri baseAddress)
        {
            _host = host;
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }

        /// <summary>
        /// The line of the servers register that points the client at this server.
        /// </summary>
        public string RegisterLine => "JULIEONLINESERVICE " + BaseAddress.AbsoluteUri;

        public static SmsServerHost Start(int port, SmsServer server)
        {
            var baseAddress = new Uri("net.tcp://127.0.0.1:" + port + "/");
            var binding = new NetTcpBinding(SecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                ReceiveTimeout = TimeSpan.FromMinutes(40),
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
            };
            var host = new ServiceHost(server, baseAddress);
            host.AddServiceEndpoint(typeof(IAdmin), binding, "Admin");
            host.AddServiceEndpoint(typeof(IEnvoiSMS), binding, "EnvoiSMS");
            host.AddServiceEndpoint(typeof(INetResponsive), binding, "NetResponsive");
            host.Open();
            return new SmsServerHost(host, baseAddress);
        }

        public void Dispose()
        {
            try { _host.Close(TimeSpan.FromSeconds(2)); }
            catch { _host.Abort(); }
        }
    }
}
