namespace PeltaTro.OblaDor
{
    /// <summary>
    /// Le statut de l'area process 
    /// </summary>
    public enum EAreaProcessStatus
    {
        /// <summary>
        /// The lifecycle runs in value order from CREATED to FATAL_ERROR; code that compares values
        /// depends on that order.
        /// </summary>
        CREATED = 0, //saved for future
        READY_TO_START,//all settings are done but not yet started, as soon as the areaprocess is posted to ddb (by api). this parameter becomes ready  to start
        STARTED,//due to area process execution, the area process has been started
        WAVES_FINISHED,//due to area process execution , all defined waves has been finished
        ASK_CANCEL, //by client some action we ask to stop area process
        CANCELED,//due to client action, while started then canceled (but any mean we stop area realisation)
        ENDED,//due to area process execution, all waves has been sent normally
        EXPIRATED,//area process has been stopped due to rdv date reach
        ERROR,//due to client action or sms action the area process encountered an important error, need to check what append. but not really critic or fatal error.
        FATAL_ERROR, //due to client or sms action the area process encountered a critic or fatal error and will not be continued.
        NEW_CAMPAGNE, //campaign just created, still alive
        WAIT_FOR_RESPONSE, //waiting for the answers of the entries
        WAIT_FOR_RESPONSE_ACCEPTED //an entry accepted, the campaign goes on
    }

    public enum EAreaProcessEntryStatus
    {
        /// <summary>
        /// Negative values mark entries not yet distributed; IN_STACK is zero.
        /// </summary>
        ERROR_SMS = -2,//the sms is not send due to sms error. business comment
        IN_LIST = -1,//saved in data base
        IN_STACK = 0,//in stack waiting to be distributed to specified recipient
        IN_POOL,//distributed to one or more recipients
        WAIT_FOR_RESPONSE,//waiting for the response for a specified timeout
        WAIT_FOR_RESPONSE_TIMEOUT,//no respons, data remain the same and considered as no answer but not lost.
        WAIT_FOR_RESPONSE_DENIED,//response and patient confirm rdv, this step considered as not lost.
        WAIT_FOR_RESPONSE_ACCEPTED,//response and patient annul rdv, this step considered as win.
        LOST,//all recipients are denied or lost
        WIN,//one recipient win. (note: the others cancelled)
        WaitingForProcess,//state of every new entry, until the process takes it
        NEW_ENTRY,//entry just added to a running process
        STARTED//entry taken by the process
    }

    /// <summary>
    /// NONE is zero, yet it means a finished send, not an absent status.
    /// </summary>
    public enum EMediaStatus
    {
        /// <summary>
        /// Le media est terminé, le serveur a répondu à l'envoi 
        /// et le message est en cours de routage dans le
        /// système d'information du patient.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Le media n'a pas encore subit l'envoi
        /// </summary>
        NOT_CREATED_YET,
        /// <summary>
        /// Le media a été envoyé mais pas encore reçu
        /// </summary>
        COMMITED,
        /// <summary>
        /// Le media est reçu est peut être lu par le destinataire
        /// </summary>
        RECEIVED,
        /// <summary>
        /// Le media n'a pas pu être reçu
        /// </summary>
        FAILED,
        /// <summary>
        /// L'état du media est inconnu
        /// </summary>
        UNKNOWN
    }

    /// <summary>
    /// Read-only view of one media item.
    /// </summary>
    public interface IMediaItem
    {
        EMedia MediaType { get; }
        EMediaStatus MediaStatus { get; }
        /// <summary>
        /// Client-side identifier of the media.
        /// </summary>
        long MediaClientId { get; }
    }
}
