namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// The groups under which the message templates are shown in the SMS settings.
    /// </summary>
    public enum EGroupment
    {
        INSTANT,
        REMINDERS,
        RECALLS,
        SHORTNOTICELIST,
        OTHERS
    }
}
