/*
 * Wraps one SMS send, made of a Transmitter, a Recipient and a Message, as an IMediaItem so
 * generic media code can read its type, an id and a status. The id is the Message's IdSMS, and the
 * status is translated from the EMessageStatus that GetStatus() returns into an EMediaStatus. When
 * no Message is attached, the id reads 0 and the status reads FAILED. The three parts come from
 * the constructor or the DataMember properties.
 */
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.IO.Compression;
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using Newtonsoft.Json;

namespace PeltaTro.Sms
{
    #region SmsBody

    [DataContract()]
    public class SmsBody : IMediaItem
    {
        private Transmitter emetteur;
        private Recipient destinataire;
        private Message sms;
        private enumStatut eStatut;

        /// <summary>
        /// This enum and the Statut property are private and carry no DataMember, so DataContract
        /// serialization leaves them out.
        /// </summary>
        private enum enumStatut
        {
            EnvoiOK,
            EnvoiErreur
        }

        //Constructor

        public SmsBody()
        {
        }

        public SmsBody(Transmitter emetteur, Recipient destinataire, Message sms)
        {
            this.emetteur = emetteur;
            this.destinataire = destinataire;
            this.sms = sms;
        }

        #region IMediaItem Members

        public EMedia MediaType
        {
            get
            {
                return EMedia.Sms;
            } 
        }

        public long MediaClientId
        {
            get
            {
                // A body with no Message has no SMS id, so 0 is reported instead of throwing.
                if (Sms == null)
                    return 0;
                return Sms.IdSMS;
            }
        }

        public EMediaStatus MediaStatus
        {
            get
            {
                // Checked before GetStatus() is called, so a missing Message is reported as FAILED
                // whatever else is set.
                if (Sms == null)
                    return EMediaStatus.FAILED;

                switch (this.GetStatus())
                {
                    case EMessageStatus.WAITING:
                    case EMessageStatus.INSUFFICIENT_FUNDS:
                        // Waiting and insufficient-funds messages count as COMMITED once Sid holds
                        // non-blank text; for example, a Sid of null or "  " gives
                        // NOT_CREATED_YET.
                        if (!string.IsNullOrWhiteSpace(Sms.Sid))
                            return EMediaStatus.COMMITED;
                        else
                            return EMediaStatus.NOT_CREATED_YET;

                    case EMessageStatus.FINISHED:
                        return EMediaStatus.RECEIVED;

                    case EMessageStatus.CANCELED:
                        return EMediaStatus.NONE;

                    // Any EMessageStatus value not listed above maps to FAILED.
                    default:
                        return EMediaStatus.FAILED;
                }
            }
        }

        #endregion

        /// <summary>
        /// Utilisation de la propriété Emetteur
        /// </summary>
        [DataMember()]
        public Transmitter Emetteur
        {
            get { return this.emetteur; }
            set { this.emetteur = value; }
        }

        /// <summary>
        /// Utilisation de la propriété Destinataire
        /// </summary>
        [DataMember()]
        public Recipient Destinataire
        {
            get { return this.destinataire; }
            set { this.destinataire = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sms
        /// </summary>
        [DataMember()]
        public Message Sms
        {
            get { return this.sms; }
            set { this.sms = value; }
        }

        /// <summary>
        /// Utilisation de la propriété eStatut
        /// </summary>
        private enumStatut Statut
        {
            get { return this.eStatut; }
            set { this.eStatut = value; }
        }
    }

    #endregion
}
