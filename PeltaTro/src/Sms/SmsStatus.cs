using System;
using System.Diagnostics.CodeAnalysis;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Permet de maintenir une liste des smsStatus
    /// </summary>
    public class SmsStatus : Base
    {

        /// <summary>
        /// A row for status display. Status is the raw status text, not EMessageStatus.
        /// </summary>
        public string PatientFullName { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// Date du RDV en local
        /// </summary>
        public DateTime MeetingDate { get; set; }
        /// <summary>
        /// date d'envoi du sms en local
        /// </summary>
        public DateTime SendDate { get; set; }

        /// <summary>
        /// Date de création du sms
        /// </summary>
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Status du sms
        /// </summary>
        public string Status { get; set; }

        public string Content { get; set; }
    }
}
