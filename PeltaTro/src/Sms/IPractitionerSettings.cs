/*
 * Per-practitioner SMS settings: each message kind pairs an on/off flag with a delay, whose unit
 * is given by the property's name suffix.
 */
namespace PeltaTro.Sms
{
    public interface IPractitionerSettings
    {
        long PraticienId { get; set; }

        bool ActivFirstReminder { get; set; }
        long FirstReminderDelay_hour { get; set; }
        
        bool ActivSecondReminder { get; set; }
        long SecondReminderDelay_hour { get; set; }
        
        bool ActivConfirmation { get; set; }
        long ConfirmationDelay_minute { get; set; }

        long MinimizeSendingByDurationThreshold_minute { get; set; }
    }
}
