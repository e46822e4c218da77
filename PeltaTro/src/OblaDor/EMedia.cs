namespace PeltaTro.OblaDor
{
    /// <summary>
    /// Défini les différents médias disponibles
    /// </summary>
    public enum EMedia
    {
        /// <summary>
        /// Sms is the zero default.
        /// </summary>
        Sms,
        Email,
        PostMail
    }
}
