using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using static Ixrozo.Cyvelix.Configuration.Parameter;
using Ixrozo.Cyvelix.Configuration;

namespace Ixrozo.Cyvelix.Business.Communication
{
    public static class RemotingServer
    {
        private static TcpChannel channel = null;

        public static bool IsStarted
        {
            get { return channel != null; }
        }

        /// <summary>
        /// Demarrage du serveur de remoting
        /// </summary>
        public static void StartRemotingServer()
        {
            // Ne doit pas être lance si l'api n'est pas remote
            if (CommunicationManager.APITypeActual != APIType.Remote)
                return;

            // Ne doit pas être lance si la communication n'est pas en remoting
            if (CommunicationManager.CommunicationTypeActual != CommunicationType.Remoting)
                return;

            string strAPIRemotePort = ParameterAccess.GetParamValue(
                RangeParameter.Machine,
                "Communication",
                "APIRemotePort",
                "37012");
            int nAPIRemotePort = int.Parse(strAPIRemotePort);
            
            channel = new TcpChannel(nAPIRemotePort);
            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemotingObject), "RemoteAccess", WellKnownObjectMode.Singleton);
        }

        /// <summary>
        /// Arret du serveur de remoting
        /// </summary>
        public static void StopRemotingServer()
        {
            if (channel == null)
                return;

            ChannelServices.UnregisterChannel(channel);
            channel = null;
        }
    }
}
