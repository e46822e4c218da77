namespace AgendaLib.Helpers
{
    /// <summary>
    /// Messenger tokens (by name) of the windows that show the view models' dialogs.
    /// </summary>
    public enum WindowMessageTarget
    {
        CREATE_ACCOUNT,
        CONNEXION_WINDOW
    }
}
