/*
 * Patient record deriving from WebBaseModel, with identity, contact, SMS and care-status fields
 * and its RdvEvenement list, which the constructor creates empty.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class Patient : WebBaseModel
    {

        public Patient()
        {
            RdvEvenements = new List<RdvEvenement>();
        }

        public int PatientId { get; set; }
        public string Civilite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public DateTime? DateNaissance { get; set; }
        public string PatientIdExterne { get; set; }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }
        public string Telephone3 { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// A nullable int rather than a bool, unlike RdvEvenement.EstRappelSMS, so an unset value
        /// stays distinct from 0.
        /// </summary>
        public int? EstRappelSMS { get; set; }
        public bool EstPlanTraitement { get; set; }
        public DateTime? DateDevis { get; set; }
        public bool EstEnCoursSoin { get; set; }
        public DateTime? DateDernierSoin { get; set; }
        public byte[] Avatar { get; set; }
        public IList<RdvEvenement> RdvEvenements { get; set; }

        /// <summary>
        /// Joins Civilite, Nom and Prenom with single spaces, and string.Format turns a null part
        /// into an empty string; for example (null, "Nom1", "Prenom1") gives " Nom1 Prenom1" with a
        /// leading space.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2}",
                this.Civilite, this.Nom, this.Prenom);
        }
    }
}
