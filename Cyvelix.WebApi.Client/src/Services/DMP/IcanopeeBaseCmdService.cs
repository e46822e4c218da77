/*
 * Sends the DMP connector's commands and hands back the ResultIC each answer is read into. Every
 * command goes through its own WebSocketClientService, and the class keeps only the configuration
 * and the logger, so calls share no socket or session state between them. The caller carries the
 * session id from call to call: the session methods put it in the command's Session, and the
 * methods taking a command object forward it unchanged, so the caller fills every field of those
 * commands itself.
 */
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using PeltaTro.DMP;

namespace Cyvelix.WebApi.Client.Services.DMP
{
    /// <summary>
    /// Low level commands of the DMP connector (<see cref="IIcService"/>): each command is sent as
    /// JSON over a web socket to the connector at the configured Uri, and its answer is read back
    /// as the matching result type.
    /// </summary>
    public class IcanopeeBaseCmdService : IIcService
    {
        private readonly IProxyConfiguration _configuration;
        private readonly ILogManager _logger;

        public IcanopeeBaseCmdService(IProxyConfiguration configuration, ILogManager logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        /// <summary>
        /// One socket a command, as WebSocketClientService does.
        /// </summary>
        protected Task<ResultIC<T>> SendAsync<T>(BaseCommandIC command)
        {
            // A new WebSocketClientService is built for every command, so commands running at the
            // same time do not share a client. The type argument T only decides which result type
            // the answer is read back as.
            return new WebSocketClientService<T>(_configuration, _logger).SendWithResult(command);
        }

        public Task<ResultIC<SessionResultIC>> OpenSession()
            => SendAsync<SessionResultIC>(new OpenSessionCmdIC());

        /// <summary>
        /// CloseSession, GetSessionState and FindCardReaders build their command from the session
        /// id alone. No check is made here on that id, null or empty included.
        /// </summary>
        public Task<ResultIC<StatusResultIC>> CloseSession(string sessionId)
            => SendAsync<StatusResultIC>(new CloseSessionCmdIC { Session = sessionId });

        public Task<ResultIC<GetSessionStateResultIC>> GetSessionState(string sessionId)
            => SendAsync<GetSessionStateResultIC>(new GetSessionStateCmdIC { Session = sessionId });

        public Task<ResultIC<CardReadersInfoResultIC>> FindCardReaders(string sessionId)
            => SendAsync<CardReadersInfoResultIC>(new CardReadersInfoCmdIC { Session = sessionId });

        /// <summary>
        /// From here on each method sends the caller's command object as is and differs only in the
        /// result type it asks for. CreateDMP and UpdateDMPUserAccess both get a plain
        /// StatusResultIC.
        /// </summary>
        public Task<ResultIC<StatusResultIC>> SelectCPSCardReader(SelectCardReadersCmdIC parameters)
            => SendAsync<StatusResultIC>(parameters);

        public Task<ResultIC<ReadCpsCardResultIC>> ReadCPS(ReadCpsCardCmdIC parameters)
            => SendAsync<ReadCpsCardResultIC>(parameters);

        public Task<ResultIC<DMPCreateConnectorResultIC>> CreateDMPConnector(DMPCreateConnectorCmdIC parameters)
            => SendAsync<DMPCreateConnectorResultIC>(parameters);

        public Task<ResultIC<DMPStatusResultIC>> GetDMPStatus(DMPStatusCmdIC parameters)
            => SendAsync<DMPStatusResultIC>(parameters);

        public Task<ResultIC<StatusResultIC>> CreateDMP(DMPCreateCmdIC parameters)
            => SendAsync<StatusResultIC>(parameters);

        public Task<ResultIC<StatusResultIC>> UpdateDMPUserAccess(DMPUpdateUserAccessCmdIC parameters)
            => SendAsync<StatusResultIC>(parameters);

        public Task<ResultIC<DMPSecretDocumentResultIC>> ResetPatientAccessInfo(DMPResetSecretCmdIC parameters)
            => SendAsync<DMPSecretDocumentResultIC>(parameters);
    }
}
