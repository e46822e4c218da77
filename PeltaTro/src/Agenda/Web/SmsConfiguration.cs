/*
 * Per-Praticien reminder settings keyed by PraticienId; a new instance starts with reminders on
 * and ReminderDelay_hour set to 24.
 */
namespace PeltaTro.Agenda.Web
{
    public class SmsConfiguration
    {
        public SmsConfiguration()
        {
            ReminderActiv = true;
            ReminderDelay_hour = 24;
        }

        public int PraticienId { get; set; }
        public virtual Praticien Praticien { get; set; }
        public bool ReminderActiv { get; set; }
        public int ReminderDelay_hour { get; set; }
    }
}
