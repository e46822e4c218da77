/*
 * Patient subtype that the entity mapping ignores, marked by the IsLight field, which starts as
 * true.
 */
using PeltaTro.CyvelixRdv;
using System.Data.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.CyvelixRdv
{
    [NotMapped]
    public class PatientLight : Patient
    {
        [NotMapped]
        public bool IsLight = true;

        /// <summary>
        /// Copies the same members as Patient's copy constructor, but keeps DateNaissance exactly
        /// as given, without the 1900 fallback. A null pat throws NullReferenceException.
        /// </summary>
        public PatientLight(Patient pat)
        {
            Avatar = pat.Avatar;
            Civilite = pat.Civilite;
            DateDernierSoin = pat.DateDernierSoin;
            DateDevis = pat.DateDevis;
            DateNaissance = pat.DateNaissance;
            Email = pat.Email;
            EstEnCoursSoin = pat.EstEnCoursSoin;
            Nom = pat.Nom;
            Prenom = pat.Prenom;
            Telephone = pat.Telephone;
            PatientId = pat.PatientId;
            PatientIdExterne = pat.PatientIdExterne;
        }

        public PatientLight() { }

        public override string ToString()
        {
            return fullName;
        }

        /// <summary>
        /// Produces the same text as the inherited FullName, for example "MmeA B".
        /// </summary>
        [NotMapped]
        public string fullName => string.Format("{0}{1} {2}", Civilite, Nom, Prenom);
    }
}
