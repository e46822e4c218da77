/*
 * Patient record used both as a data contract and as a mapped entity, with Id as the key and
 * PatientId and PatientIdExterne as further identifiers. The copy constructor builds a partial
 * copy with a fallback birth date, and ToString returns FullName.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace PeltaTro.CyvelixRdv
{
    [DataContract]
    public class Patient
    {
        public Patient() { }

        [DataMember]
        [Key]
        public Int32 Id { get; set; }

        [DataMember]
        public Int32 PatientId { get; set; }

        [DataMember]
        public String Civilite { get; set; }

        [DataMember]
        public String Nom { get; set; }

        [DataMember]
        public String Prenom { get; set; }

        [DataMember]
        public DateTime DateNaissance { get; set; }

        [DataMember]
        public String PatientIdExterne { get; set; }

        [DataMember]
        public String Telephone { get; set; }

        [DataMember]
        public String Email { get; set; }

        [DataMember]
        public bool EstRappelSMS { get; set; }

        [DataMember]
        public bool EstPlanTraitement { get; set; }

        [DataMember]
        public DateTime? DateDevis { get; set; }

        [DataMember]
        public bool EstEnCoursSoin { get; set; }

        [DataMember]
        public DateTime? DateDernierSoin { get; set; }

        [DataMember]
        public byte[] Avatar { get; set; }

        [DataMember]
        public string NumeroSS { get; set; }

        [DataMember]
        public string IsBlackList { get; set; }

        [DataMember]
        public string MotifBlackList { get; set; }

        /// <summary>
        /// A null source leaves every property at its default. Id, EstRappelSMS, EstPlanTraitement,
        /// NumeroSS, IsBlackList and MotifBlackList are not copied. Avatar is assigned the source's
        /// array reference, so both objects share the same array.
        /// </summary>
        public Patient(Patient pat)
        {
            if (pat == null)
                return;

            Avatar = pat.Avatar;
            Civilite = pat.Civilite;
            DateDernierSoin = pat.DateDernierSoin;
            DateDevis = pat.DateDevis;
            // An unset birth date, default(DateTime), is replaced by the first day of 1900 instead
            // of being copied.
            if (pat.DateNaissance == default(DateTime))
                DateNaissance = new DateTime(1900, 1, 1);
            else
                DateNaissance = pat.DateNaissance;
            Email = pat.Email;
            EstEnCoursSoin = pat.EstEnCoursSoin;
            Nom = pat.Nom;
            Prenom = pat.Prenom;
            Telephone = pat.Telephone;
            PatientId = pat.PatientId;
            PatientIdExterne = pat.PatientIdExterne;
        }

        public override string ToString()
        {
            return FullName;
        }

        /// <summary>
        /// Not stored as a column. Null parts format as empty text, and no separator is placed
        /// between Civilite and Nom: Civilite "Mme", Nom "A" and Prenom "B" give "MmeA B".
        /// </summary>
        [NotMapped]
        public string FullName => string.Format("{0}{1} {2}", Civilite, Nom, Prenom);
    }
}
