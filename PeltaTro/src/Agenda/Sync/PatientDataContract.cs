/*
 * Converts patients between Web.Patient and a serializable sync contract through two explicit cast
 * operators. Each returns null for null input and otherwise copies the fields one to one. The
 * outbound cast keeps both PatientId and PatientIdExterne. The inbound cast sets no web PatientId
 * and ignores the contract's PatientIdExterne; it stores the contract's PatientId as the web
 * patient's PatientIdExterne string. WSFSchemaConversion attributes give most fields a numbered
 * position and a size argument.
 */
using PeltaTro.Helpers;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PeltaTro.Agenda.Sync
{
    /// <summary>
    /// usize 14 equals the number of WSFSchemaConversion positions, 1 to 14. Email, Telephone2 and
    /// Telephone3 hold positions 12 to 14, so declaration order does not give the numbering.
    /// </summary>
    [DataContract]
    [WSFSchema(index: 0, uri: null, prefix: null, usize: 14, tsize: 0)]
    [RestSyncSourceRoute(uri: "api/Patients")]
    [MetaReplicaName("Business.Data.Sync.Helpers.PatientDataChannelProvider")]
    public class PatientDataContract : BaseDataContract
    {
        /// <summary>
        /// O DOTNET business identifaiton (primary key if on DB)
        /// </summary>
        [WSFSchemaConversion(1, typeof(uint) )]
        [DataMember]
        public int PatientId { get; set; }

        [WSFSchemaConversion(2, typeof(string), 3)]
        [DataMember]
        public string Civilite { get; set; }

        [WSFSchemaConversion(3, typeof(string), 20)]
        [DataMember]
        public string Nom { get; set; }

        [WSFSchemaConversion(4, typeof(string), 20)]
        [DataMember]
        public string Prenom { get; set; }

        /// <summary>
        /// DateNaissance is declared with a uint conversion type, as are DateDevis and
        /// DateDernierSoin. The strings carry a third size argument instead (3, 20, 32 or 128
        /// here).
        /// </summary>
        [WSFSchemaConversion(5, typeof(uint) )]
        [DataMember]
        public DateTime? DateNaissance { get; set; }

        /// <summary>
        /// PatientIdExterne and Avatar carry only the DataMember attribute, with no WSF position.
        /// </summary>
        [DataMember]
        public string PatientIdExterne { get; set; }

        [WSFSchemaConversion(6, typeof(string), 32)]
        [DataMember]
        public string Telephone1 { get; set; }

        [WSFSchemaConversion(13, typeof(string), 32)]
        [DataMember]
        public string Telephone2 { get; set; }

        [WSFSchemaConversion(14, typeof(string), 32)]
        [DataMember]
        public string Telephone3 { get; set; }

        [WSFSchemaConversion(12, typeof(string), 128)]
        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// EstRappelSMS is a nullable int declared with a byte conversion, like the Boolean flags
        /// at positions 8 and 10.
        /// </summary>
        [WSFSchemaConversion(7, typeof(byte), 0)]
        [DataMember]
        public int? EstRappelSMS { get; set; }

        [WSFSchemaConversion(8, typeof(byte), 0)]
        [DataMember]
        public Boolean EstPlanTraitement { get; set; }

        [WSFSchemaConversion(9, typeof(uint), 0)]
        [DataMember]
        public DateTime? DateDevis { get; set; }

        [WSFSchemaConversion(10, typeof(byte), 0)]
        [DataMember]
        public Boolean EstEnCoursSoin { get; set; }

        [WSFSchemaConversion(11, typeof(uint), 0)]
        [DataMember]
        public DateTime? DateDernierSoin { get; set; }

        [DataMember]
        public Byte[] Avatar { get; set; }

        /// <summary>
        /// Copies every contract field from the web patient, PatientIdExterne included. Avatar is
        /// assigned as the same array reference.
        /// </summary>
        public static explicit operator PatientDataContract(Web.Patient p)
        {
            if (p == null)
                return null;

            return new PatientDataContract()
            {
                Avatar = p.Avatar,
                CabinetId = p.CabinetId,
                Civilite = p.Civilite,
                DateCreated = p.DateCreated,
                DateDernierSoin = p.DateDernierSoin,
                DateDevis = p.DateDevis,
                DateNaissance = p.DateNaissance,
                DateUpdated = p.DateUpdated,
                Email = p.Email,
                EstEnCoursSoin = p.EstEnCoursSoin,
                EstPlanTraitement = p.EstPlanTraitement,
                EstRappelSMS = p.EstRappelSMS,
                IsDeleted = p.IsDeleted,
                Nom = p.Nom,
                PatientId = p.PatientId,
                PatientIdExterne = p.PatientIdExterne,
                Prenom = p.Prenom,
                Telephone1 = p.Telephone1,
                Telephone2 = p.Telephone2,
                Telephone3 = p.Telephone3,
                UserIdCreated = p.UserIdCreated,
                UserIdUpdated = p.UserIdUpdated,
            };
        }

        /// <summary>
        /// Fills the web patient from the contract without assigning its PatientId.
        /// PatientIdExterne comes from the contract id, e.g. PatientId 42 gives "42".
        /// </summary>
        public static explicit operator Web.Patient(PatientDataContract p)
        {
            if (p == null)
                return null;

            return new Web.Patient()
            {
                Avatar = p.Avatar,
                CabinetId = p.CabinetId,
                Civilite = p.Civilite,
                DateCreated = p.DateCreated,
                DateDernierSoin = p.DateDernierSoin,
                DateDevis = p.DateDevis,
                DateNaissance = p.DateNaissance,
                DateUpdated = p.DateUpdated,
                Email = p.Email,
                EstEnCoursSoin = p.EstEnCoursSoin,
                EstPlanTraitement = p.EstPlanTraitement,
                EstRappelSMS = p.EstRappelSMS,
                IsDeleted = p.IsDeleted,
                Nom = p.Nom,
                PatientIdExterne = p.PatientId.ToString(), // Source patientId is our source externalId...!
                Prenom = p.Prenom,
                Telephone1 = p.Telephone1,
                Telephone2 = p.Telephone2,
                Telephone3 = p.Telephone3,
                UserIdCreated = p.UserIdCreated,
                UserIdUpdated = p.UserIdUpdated,
            };
        }
    }
}
