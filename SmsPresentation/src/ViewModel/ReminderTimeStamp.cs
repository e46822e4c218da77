namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// When the appointment reminder goes out: some hours before, the day before, or two days
    /// before (see SettingsViewModel.Save).
    /// </summary>
    public enum ReminderTimeStamp
    {
        HOURS,
        YESTERDAY,
        DAY_BEFORE_YESTERDAY
    }

    /// <summary>
    /// Checks the text of a settings field; returns the error, or an empty text when it is valid.
    /// </summary>
    public delegate string DelegateCheckSettingsHandler(string content);
}
