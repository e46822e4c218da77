namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// State of the sender's online account: the web service answers (WS_ALIVE), the web service
    /// is lost (WS_KO), or only the web site is (WEB_KO).
    /// </summary>
    public enum EWebStatus
    {
        WS_ALIVE,
        WS_KO,
        WEB_KO
    }
}
