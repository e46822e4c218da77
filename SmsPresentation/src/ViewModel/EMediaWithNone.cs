namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// The media of a recall contact point (PeltaTro.OblaDor.EMedia, same values), or None when
    /// the process has no next contact point.
    /// </summary>
    public enum EMediaWithNone
    {
        Sms,
        Email,
        PostMail,
        None
    }
}
