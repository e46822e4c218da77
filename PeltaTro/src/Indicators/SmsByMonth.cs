/*
 * Monthly number of SMS reminders and the time in minutes attributed to them.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class SmsByMonth : BaseModel
    {
        public int TotalReminders
        {
            get; set;
        }

        public int TotalRemindersTime_minutes
        {
            get; set;
        }
    }
}
