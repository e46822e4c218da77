namespace OblaDor.Sms.XClient.Service
{
    /// <summary>
    /// Error codes reported by the messaging service. NONE is zero, so a default-initialised value
    /// reads as success.
    /// </summary>
    public enum ESmsServiceError
    {
        NONE = 0,

        /// <summary>
        /// Members after NONE take implicit values 1 to 4 in declaration order; inserting or
        /// reordering a member changes every following number, which matters wherever the numeric
        /// value is stored or sent.
        /// </summary>
        CONTEXT_INVALID,

        SERVICE_BROKEN,

        UNKNOWN_DEST,

        UNKNOWN_SOURCE,

        /// <summary>
        /// The name MessageNetService gives to a server that cannot be reached.
        /// </summary>
        REMOTING = SERVICE_BROKEN,
    }
}
