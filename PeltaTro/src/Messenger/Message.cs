using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Messenger
{
    /// <summary>
    /// Message model
    /// </summary>
    public class Message
    {
        /// <summary>
        /// id message
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public Int64 Id { get; set; }
       /// <summary>
       /// text message recu
       /// </summary>
       public string messageText { get; set; }
        /// <summary>
        /// text message recu en format string
        /// </summary>
        public string messageAccess { get; set; }
        /// <summary>
        /// text message recu en format string
        /// </summary>
        private string date;

        /// <summary>
        /// text message recu en format string
        /// </summary>
        public string messageTypeString
        {
            // MessageType is not mapped, so this string is the stored form of the message type.
            // The getter writes the enum name.
            get
            {
                // An unset MessageType produces the name of the enum's default member, never null.
                return MessageType.ToString();
            }
            // The setter is private so that only materialisation from storage fills it. Parsing
            // ignores case.
            private set
            {
                // Throws when the stored text is null or matches no MessageType member, so a bad
                // row fails when it is loaded.
                MessageType = EnumExtensions.ParseEnum<MessageType>(value);
            }
        }

        /// <summary>
        /// The enum is not stored directly; it goes through messageTypeString above.
        /// </summary>
        [NotMapped]
        public MessageType MessageType { get; set; }

        /// <summary>
        /// Not mapped, and nothing in this class fills it from messageAccess. It keeps whatever
        /// value the caller sets.
        /// </summary>
        [NotMapped]
        public MessageAccess messageAcess { get; set; }

        /// <summary>
        /// l'id de l'utilisateur
        /// </summary>
        public Nullable<Int64> UtilisateurRecepteurId { get; set; }
        /// <summary>
        /// l'utilisateur
        /// </summary>
        public virtual Utilisateur UtilisateurRecepteur { get; set; }

        /// <summary>
        /// id utilisateur emetteur
        /// </summary>
        public Nullable<Int64> UtilisateurEmetteurId { get; set; }
        /// <summary>
        /// l'utilisateur emetteur
        /// </summary>
        public virtual Utilisateur UtilisateurEmetteur { set;  get; }

        /// <summary>
        /// date time in string format
        /// </summary>
        public string dateString {
            // Plain pass-through to the private date field. The text is kept as given and is never
            // checked against dateTime.
            get {
                return date;
            }
            set {
                date = value;
            }
        }
        /// <summary>
        /// Backing field of dateTime. It is set separately from dateString and may not match it.
        /// </summary>
        private DateTime _date;
        /// <summary>
        /// date en format DateTime
        /// </summary>
        public DateTime dateTime
        {
             get {
                return _date;
            }
            set
            {
                _date = value;
            }
        }
        /// <summary>
        /// le nom de l'utilisateur
        /// </summary>
          [NotMapped]
        public string Login
        {
            // Needs UtilisateurEmetteur to be loaded. If the sender navigation is null, this
            // throws NullReferenceException.
            get { return UtilisateurEmetteur.Login ; }
        }
        
    }


    /// <summary>
    /// Extentions de enum
    /// </summary>
    public class EnumExtensions
    {
        /// <summary>
        /// Parses the enum.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static T ParseEnum<T>(string value)
        {
            // The third argument makes the parse ignore case. T must be an enum type, or
            // Enum.Parse throws ArgumentException.
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }



}
