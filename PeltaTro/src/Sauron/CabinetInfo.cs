using PeltaTro.LanguageSubset;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Sauron
{
    /// <summary>
    /// le cabinet info est le numéros de licence du cabinet
    /// </summary>
    public class CabinetInfo
    {
        /// <summary>
        /// le numéros de licence du cabinet
        /// </summary>
        [Key]
        public int CabinetId { get; set; }

        /// <summary>
        /// Whether the office licence is active. It is stored as a plain flag, and this model adds
        /// no rule to it.
        /// </summary>
        public bool IsActif { get; set; }

        // le nome du cabinet
        public string nameCabinet { get; set; }

        /// <summary>
        /// The licence number is kept as text, so leading zeros and letters stay as they were
        /// entered.
        /// </summary>
        public string numLicence { get; set; }
        public string address1 { get; set; }
        public string postcode { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string countryCode { get; set; }
        /// <summary>
        /// Per-office switches for the three add-on modules. PraticienInfo holds the same three
        /// flags for each practitioner.
        /// </summary>
        public bool IsCyvelixRDV { get; set; }
        public bool IsCyvelixSms { get; set; }
        public bool IsCyvelixTab { get; set; }

        /// <summary>
        /// Les praticiens qui travail dans ce cabinet
        /// </summary>
        public virtual ICollection<PraticienInfo> Praticiens { get; set; }

        /// <summary>
        /// les poste de travail
        /// </summary>
        public virtual ICollection<PosteInfo> PosteInfo { get; set; }
    }
}
