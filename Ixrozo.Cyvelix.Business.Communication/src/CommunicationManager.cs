namespace Ixrozo.Cyvelix.Business.Communication
{
    /// <summary>
    /// Kind of API the application offers to other programs
    /// </summary>
    public enum APIType
    {
        None,
        Remote
    }

    /// <summary>
    /// Channel over which a remote API is offered
    /// </summary>
    public enum CommunicationType
    {
        None,
        Remoting
    }

    /// <summary>
    /// The API and channel that the application has chosen; RemotingServer starts only for a remote
    /// API over remoting. The application sets them before starting the server.
    /// </summary>
    public static class CommunicationManager
    {
        public static APIType APITypeActual { get; set; } = APIType.None;

        public static CommunicationType CommunicationTypeActual { get; set; } = CommunicationType.None;
    }
}
