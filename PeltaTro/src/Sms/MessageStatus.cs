/*
 * Maps a numeric status code to EMessageStatus, and each EMessageStatus to a French label.
 */
using Cyvelix.DataRead;

namespace PeltaTro.Sms
{
    public class MessageStatus
    {
        /// <summary>
        /// Checks the listed codes in turn: 13002 gives FINISHED, 11220 gives INSUFFICIENT_FUNDS,
        /// 1000, 2000 or 3000 give WAITING, 13004 or 4000 give CANCELED, and 13211 gives
        /// OUT_OF_DATE. Any other code, including 0 or a negative number, falls through to ERROR.
        /// </summary>
        public static EMessageStatus GetStatus(int status)
        {
            if (status == 13002)
                return EMessageStatus.FINISHED;
            if (status == 11220)
                return EMessageStatus.INSUFFICIENT_FUNDS;
            if (status == 1000 || status == 2000 || status == 3000)
                return EMessageStatus.WAITING;
            if (status == 13004 || status == 4000)
                return EMessageStatus.CANCELED;
            if (status == 13211)
                return EMessageStatus.OUT_OF_DATE;
            return EMessageStatus.ERROR;
        }

        /// <summary>
        /// A value that no case handles falls out of the switch to "Reçu", the same label as
        /// FINISHED.
        /// </summary>
        public static string ToString(EMessageStatus s)
        {
            switch (s)
            {
                case EMessageStatus.FINISHED:
                    return "Reçu";
                case EMessageStatus.INSUFFICIENT_FUNDS:
                    return "En attente de crédit";
                case EMessageStatus.WAITING:
                    return "En attente";
                case EMessageStatus.ERROR:
                    return "Erreur";
                case EMessageStatus.CANCELED:
                    return "Annulé";
                case EMessageStatus.OUT_OF_DATE:
                    return "Périmé";
            }
            return "Reçu";
        }
    }
}
