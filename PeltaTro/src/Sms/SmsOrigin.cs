using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Représente un SMS simple, envoyé ou reçu
    /// </summary>
    public class SmsOrigin: IConversationTreeItem
    {

        /// <summary>
        /// Default constructor leaves Replies and Child null; callers that read them must check for
        /// null first.
        /// </summary>
        public SmsOrigin()
            :base()
        {
        }
        /// <summary>
        /// Created a copy from another SmsOrigin 
        /// The children are referenced not cloned
        /// </summary>
        /// <param name="o"></param>
        public SmsOrigin(SmsOrigin o)
            :this()
        {
            // Field-by-field copy: a property added to this class must also be copied here, or
            // copies silently lose it.
            IdSms = o.IdSms;
            IdPraticien = o.IdPraticien;
            IdClient = o.IdClient;
            Content = o.Content;
            CreatedAt = o.CreatedAt;
            SentAt = o.SentAt;
            MeetingDate = o.MeetingDate;
            FauteuilIndex = o.FauteuilIndex;

            Duration_min = o.Duration_min;
            Name = o.Name;
            FirstName = o.FirstName;
            DisplayName = o.DisplayName;
            TargetPhoneNumber = o.TargetPhoneNumber;
            Status = o.Status;
            StrStatus = o.StrStatus;
            Type = o.Type;
            Rid = o.Rid;
            Sid = o.Sid;
            // The Replies list and the Child item are shared with the source, so changing them
            // through the copy changes the original too.
            Replies = o.Replies;
            Child = o.Child;
            IsDeleted = o.IsDeleted;
        }


        /// <summary>
        /// Identfiant du message
        /// </summary>
        public long IdSms { get; set; }
        /// <summary>
        /// Id du praticien
        /// </summary>
        public long IdPraticien { get; set; }
        /// <summary>
        /// Id du patient
        /// </summary>
        public long IdClient { get; set; }

        public string Content { get; set; }
        /// <summary>
        /// Date de création du message (horraire local)
        /// </summary>
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Date d'envoi du message (horraire local)
        /// </summary>
        public DateTime SentAt { get; set; }
        /// <summary>
        /// Date du rdv
        /// </summary>
        public DateTime? MeetingDate { get; set; }
        /// <summary>
        /// Nullable, unlike CancelledAppointment.FauteuilIndex, so a message can exist without any
        /// chair attached.
        /// </summary>
        public long? FauteuilIndex { get; set; }

        public int Duration_min { get; set; }

        /// <summary>
        /// Nom du patient
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Prénom du patient
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// Nom pour affichage
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Numéro de téléphone au format international
        /// </summary>
        public string TargetPhoneNumber { get; set; }
        /// <summary>
        /// Status holds the typed value, while StrStatus keeps the raw platform string; the copy
        /// constructor carries both without reconciling them.
        /// </summary>
        public EMessageStatus Status { get; set; }
        /// <summary>
        /// Statut du message, tel que retourné par la plate-forme OM
        /// </summary>
        public string StrStatus { get; set; }
        /// <summary>
        /// Type de sms<br/>
        /// RDV: 
        /// </summary>
        public ESmsType Type { get; set; }
        /// <summary>
        /// id de la requete provenant de OM
        /// </summary>
        public string Rid { get; set; }
        /// <summary>
        /// id du message provenant de OM
        /// </summary>
        public string Sid { get; set; }

        /// <summary>
        /// Replies have meaning only for types where SmsType.TypeAllowReplies returns true.
        /// </summary>
        public List<SmsReply> Replies { get; set; }
        /// <summary>
        /// Child links this item to the next node of the conversation tree.
        /// </summary>
        public IConversationTreeItem Child { get; set; }

        /// <summary>
        /// Soft-delete flag: the record is kept and only marked.
        /// </summary>
        public bool IsDeleted { get; set; }
        
    }
}
