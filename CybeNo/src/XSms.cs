/*
 * COM-visible response objects for SMS configuration and SMS account queries. Each pairs a status
 * Code and a Message with data properties; the debugger shows the Code and Message through
 * DebuggerDisplay.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CybeNo
{
    [ComVisible(true)]
    [DebuggerDisplay("Code = {Code} ; Message = {Message}")]
    public class SmsConfigurationResponse : ISmsConfigurationResponse
    {
        /// <summary>
        /// A plain settable property; nothing in this class checks that Code agrees with the values
        /// in the other fields.
        /// </summary>
        public EXCyvelixResponseStatus Code { get; set; }
        public string Message { get; set; }
        public bool Activ { get; set; }
        public int SmsConfig { get; set; }
        public int SmsModeRdv { get; set; }
        public bool SendToNextAppointments { get; set; }
        public bool ApplyRule { get; set; }
        public bool ActivFirstReminder { get; set; }
        /// <summary>
        /// Delays are stored exactly as set, with no conversion or range check; a negative value is
        /// kept as is.
        /// </summary>
        public int FirstReminderDelay_hour { get; set; }
        public bool ActivSecondReminder { get; set; }
        public int SecondReminderDelay_hour { get; set; }
        public bool ActivConfirmation { get; set; }
        public int ConfirmationDelay_minute { get; set; }
        public int MinimizeSendingByDurationThreshold_minute { get; set; }
    }
    [ComVisible(true)]
    [DebuggerDisplay("Code = {Code} ; Message = {Message}")]
    public class SmsAccountResponse : ISmsAccountResponse
    {
        public EXCyvelixResponseStatus Code { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Account id, login and credit are copied in by whoever builds the response; a default
        /// instance carries a credit of 0 and a null login.
        /// </summary>
        public int AccountId { get; set; }
        public string Login { get; set; }
        public int Credit { get; set; }
    }
}
