/*
 * Serializable reminder settings for one practitioner. All three services are enabled by default,
 * with the first reminder at 168 hours, the second at 24 hours, the confirmation at 15 minutes and
 * a 30-minute threshold.
 */
using System;
using System.Runtime.Serialization;

namespace PeltaTro.Sms
{
    [DataContract()]
    public class PractitionerSettings : IPractitionerSettings
    {
        [DataMember()]
        public Int64 PraticienId { get; set; }

        [DataMember()]
        public bool ActivFirstReminder { get; set; } = true;

        /// <summary>
        /// 24 * 7 = 168 hours, one week; this differs from the 7-hour default in
        /// FirstReminderServiceConfiguration.
        /// </summary>
        [DataMember()]
        public Int64 FirstReminderDelay_hour { get; set; } = 24 * 7;

        [DataMember()]
        public bool ActivSecondReminder { get; set; } = true;

        [DataMember()]
        public Int64 SecondReminderDelay_hour { get; set; } = 24;

        [DataMember()]
        public bool ActivConfirmation { get; set; } = true;

        [DataMember()]
        public Int64 ConfirmationDelay_minute { get; set; } = 15;

        [DataMember()]
        public Int64 MinimizeSendingByDurationThreshold_minute { get; set; } = 30;

        [DataMember()]
        public bool RemindFutureAppointments { get; set; } = true;
    }
}
