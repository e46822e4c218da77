using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Send request: one content for every entry of Receivers.
    /// </summary>
    public class SmsClient : Base
    {
        /// <summary>
        /// Identifiant du 'expetiteur
        /// </summary>
        public int IdSender { get; set; }
        /// <summary>
        /// contenu du message à envoyé
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// La liste des destinataires
        /// </summary>
        public List<Receiver> Receivers { get; set; }
    }
}
