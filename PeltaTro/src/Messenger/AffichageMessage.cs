using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Messenger
{
    /// <summary>
    /// affiachage dans la list des nessage
    /// </summary>
    public class AffichageMessage
    {
        /// <summary>
        /// id message
        /// </summary>
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// text message recu en format string
        /// </summary>
        public string dateString { get; set; }

        /// <summary>
        /// l'id de l'utilisateur
        /// </summary>
        public Nullable<Int64> UtilisateurDestinataireId { get; set; }
        /// <summary>
        /// l'utilisateur
        /// </summary>
        public virtual Utilisateur UtilisateurDestinataire { get; set; }

        /// <summary>
        /// id utilisateur emetteur
        /// </summary>
        public Nullable<Int64> UtilisateurEmetteurId { get; set; }
        /// <summary>
        /// l'utilisateur emetteur
        /// </summary>
        public virtual Utilisateur UtilisateurEmetteur{ get; set; }
    }
}
