using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Messenger
{
    /// <summary>
    /// le modéle de l'utilisateur
    /// </summary>
    public class Utilisateur
    {
        /// <summary>
        /// l'id de l'utilisateur 
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public Int64? Id { get; set; }
        /// <summary>
        /// Login de l'utilisateur
        /// </summary>
        public string Login { get; set; }
        /// <summary>
        /// le mot de pass de l'utilisateur
        /// </summary>
        public string Mdp { get; set; }
        /// <summary>
        /// l'image de l'utlisateur le format jpeg
        /// </summary>
        public Byte[] Image { get; set; }
        /// <summary>
        /// le statut de l'utilisateur
        /// couleur en format string
        /// </summary>
        public string Statut { get; set; }
        /// <summary>
        /// Cached enum form of Statut. It is rebuilt from the colour string each time the property
        /// is read.
        /// </summary>
        private UtilisateurStatut _statut;
        /// <summary>
        /// le staut de l'utilisateur
        /// </summary>
        [NotMapped] 
        public UtilisateurStatut UtilisateurStatut
        {
            get
            {
                // Re-parses Statut on every read so that the enum follows any direct change to the
                // stored string.
                StringToEnum(Statut);
                // If Statut matches none of the three colours, this returns the last cached value,
                // not a default.
                return _statut;

            }
            set
            {
               
                // The enum is cached first, then turned into the stored colour string, so both
                // stay in step.
                _statut = value;
                  
                // An enum value without a colour below writes an empty Statut.
                EnumTostring(_statut);
                
            }
        }
        /// <summary>
        /// le groupe de l'utilisateur
        /// </summary>
        public long? Group { get; set; }
        /// <summary>
        /// enum en string
        /// </summary>
        /// <param name="statut"></param>
        /// <returns></returns>
        public string StringToEnum(string statut)
        {
            // The three colour strings are the only recognised states. Any other value, including
            // null, leaves _statut unchanged.
            switch (statut)
            {
                case "#FFACC600":
                    _statut = UtilisateurStatut.Connecter;
                    break;
                case "#FFC60000":
                    _statut = UtilisateurStatut.Indisponible;
                    break;
                case "#FFFFBD5C":
                    _statut = UtilisateurStatut.Occupe;
                    break;
            }

            // Returns the input Statut unchanged. The parsed result is only written into _statut.
            return Statut;
        }


        /// <summary>
        /// string en enum
        /// </summary>
        /// <param name="statut"></param>
        /// <returns></returns>
        public string EnumTostring(UtilisateurStatut statut)
        {

            // Must use the same three colours as StringToEnum above, or a value will not survive
            // the round trip.
            switch (statut)
            {
                case UtilisateurStatut.Connecter:
                    Statut = "#FFACC600";
                    break;
                case UtilisateurStatut.Indisponible:
                    Statut = "#FFC60000";
                    break;
                case UtilisateurStatut.Occupe:
                    Statut = "#FFFFBD5C";
                    break;
                // Any other member clears the stored status to an empty string. Reading it back
                // then keeps the previously cached enum.
                default:
                    Statut = "";
                    break;
            }

            // Returns the string that was just written, so callers can chain it or log it.
            return Statut;
        }
        /// <summary>
        /// le nomber de message non lus
        /// </summary>
        [NotMapped]
        public int MessageNonLus { get; set; }
    }
}
