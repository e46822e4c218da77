using System;
using System.Diagnostics.CodeAnalysis;

namespace PeltaTro.Sms
{
    /// <summary>
    /// AppointmentDate_utc is in UTC, while SmsOrigin dates are local; convert before comparing
    /// them.
    /// </summary>
    public class CancelledAppointment : Base
    {

        /// <summary>
        /// date du RDV annulé en temps UTC
        /// </summary>
        public DateTime AppointmentDate_utc { get; set; }

        /// <summary>
        /// durée du RDV en minute
        /// </summary>
        public int Duration_min { get; set; }

        /// <summary>
        /// Index du praticien
        /// </summary>
        public int PractitionerIndex { get; set; }

        /// <summary>
        /// Index du fauteuil concerné 
        /// </summary>
        public int FauteuilIndex { get; set; }

        /// <summary>
        /// Id du patient en externe
        /// </summary>
        public string OriginExternalId { get; set; }

        /// <summary>
        /// Identity of the patient whose appointment was cancelled, used together with
        /// OriginExternalId.
        /// </summary>
        public string OriginName { get; set; }
        public string OriginFirstName { get; set; }

        /// <summary>
        /// No format is enforced here.
        /// </summary>
        public string OriginPhoneNumber { get; set; }

    }
}
