/*
 * Record deriving from WebBaseModel that links to an optional User through UserId, an optional
 * SmsAccount through SmsAccountId, an SmsConfiguration, and lists of Fauteuil and SmsItem entries.
 */
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class Praticien : WebBaseModel
    {
        public Praticien()
        {
            // Only Fauteuils is created here, so SmsItems stays null until something assigns it.
            Fauteuils = new List<Fauteuil>();
        }

        public int PraticienId { get; set; }
        public int? UserId { get; set; }
        public virtual User User { get; set; }
        public short IndexPraticienCabinet { get; set; }
        public string Civilite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Initiales { get; set; }
        public int Couleur { get; set; }
        public byte[] Avatar { get; set; }
        public string Titre { get; set; }
        public string Observation { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public string PraticienExterneId { get; set; }

        public ICollection<Fauteuil> Fauteuils { get; set; }
        public int? SmsAccountId { get; set; }
        public virtual SmsAccount SmsAccount { get; set; }

        public virtual ICollection<SmsItem> SmsItems { get; set; }
        public virtual SmsConfiguration SmsConfiguration { get; set; }

        /// <summary>
        /// Rebuilt on each read from Civilite, Nom and Prenom, in the same order as
        /// Patient.ToString; a null part becomes empty and leaves a doubled or edge space.
        /// </summary>
        public string FullName
        {
            get { return string.Format("{0} {1} {2}", Civilite, Nom, Prenom); }
        }
    }
}
