namespace OblaDor.Sms.Presentation
{
    /// <summary>
    /// The pages of the main window that RouteManager.ToPage navigates to.
    /// </summary>
    public enum Page
    {
        Reminder,
        Recalls,
        Account,
        AccountEditor,
        History,
        Web,
        Models
    }
}
