using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Sauron
{
    /// <summary>
    /// les praticien info
    /// </summary>
    public class PraticienInfo
    {
        /// <summary>
        /// pratisiemn id
        /// </summary>
        [Key]
        public int PraticienId { get; set; }

        /// <summary>
        /// id cabinet
        /// </summary>
        public short IdCabinet { get; set; }

        /// <summary>
        /// civilité
        /// </summary>
        public string Civilite { get; set; }

        /// <summary>
        /// nom
        /// </summary>
        public string Nom { get; set; }

        /// <summary>
        /// prénom
        /// </summary>
        public string Prenom { get; set; }

        /// <summary>
        /// le nom complét
        /// </summary>
        public string FullName { get { return string.Format("{0} {1} {2}", Civilite, Nom, Prenom); } }

        /// <summary>
        /// initials ...
        /// </summary>
        public string Initiales { get; set; }
        /// <summary>
        /// couleur du praticien
        /// </summary>
        public int Couleur { get; set; }
        /// <summary>
        /// avatar in image format
        /// </summary>
        public Byte[] Avatar { get; set; }
        /// <summary>
        /// titre
        /// </summary>
        public string Titre { get; set; }
        /// <summary>
        /// observation
        /// </summary>
        public string Observation { get; set; }
        /// <summary>
        /// téléphone 
        /// </summary>
        public string Telephone { get; set; }
        /// <summary>
        /// email 
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// nomber de fotteuil
        /// </summary>
        public int NbrFauteuils { get; set; }
        /// <summary>
        /// cyvelix rdv
        /// </summary>
        public bool IsCyvelixRDV { get; set; }
        /// <summary>
        /// jouelie sms
        /// </summary>
        public bool IsCyvelixSms { get; set; }
        /// <summary>
        /// cyvelix tab
        /// </summary>
        public bool IsCyvelixTab { get; set; }

        /// <summary>
        /// external id index of the practitioner (To map the infos of practitioner in Cyvelix with the practitioner in the external solution)
        /// </summary>
        public string PraticienExterneId { get; set; }
    }
}
