using System.Diagnostics.CodeAnalysis;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Request for the recipients of one sender.
    /// </summary>
    public class ReceiversList : Base
    {
        /// <summary>
        /// Indentifiant de l'emetteur (de type praticien)
        /// </summary>
        public int IdSender { get; set; }

    }
}
