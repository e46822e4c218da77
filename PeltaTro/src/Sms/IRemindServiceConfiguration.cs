/*
 * Describes a switchable SMS service identified by a string key; Service is read-only while Activ
 * can be toggled.
 */
namespace PeltaTro.Sms
{
    public interface IRemindServiceConfiguration
    {
        string Service { get; }
        bool Activ { get; set; }
    }

    public static class RemindService
    {
        public const string CONFIRMATION = "CONFIRMATION";
        public const string FIRST_REMINDER = "FIRST_REMINDER";
        public const string LAST_REMINDER = "LAST_REMINDER";
    }
}
