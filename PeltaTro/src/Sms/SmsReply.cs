using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Réponse à un sms
    /// </summary>
    public class SmsReply : IConversationTreeItem
    {
        public long IdReply { get; set; }
        public long IdPraticien { get; set; }
        public string Content { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Reply time in local time, like CreatedAt and SentAt on SmsOrigin.
        /// </summary>
        public DateTime RepliedAt_locale { get; set; }

        /// <summary>
        /// true if this is a yes answer
        /// </summary>
        public bool IsYes { get; set; }
        /// <summary>
        /// true if this is a no answer
        /// </summary>
        public bool IsNo { get; set; }

        /// <summary>
        /// Starts as null, so a reply ends its branch until a child is set.
        /// </summary>
        public IConversationTreeItem Child { get; set; } = null;

    }
}
