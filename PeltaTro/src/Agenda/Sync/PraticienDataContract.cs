/*
 * Converts practitioners between Web.Praticien and a serializable sync contract through two
 * explicit casts that return null for null input. The contract's PraticienId is a logical
 * identifier. Outbound, it comes from the web PraticienExterneId when that parses as an int, and
 * otherwise from IndexPraticienCabinet; the web PraticienId is kept as the contract's
 * PraticienExterneId string. Inbound, the contract id becomes both the web cabinet index and its
 * external id, and the web PraticienId is left unassigned.
 */
using PeltaTro.Extensions;
using System;

namespace PeltaTro.Agenda.Sync
{
    /// <summary>
    /// usize 6 equals the six WSFSchemaConversion positions. The other fields, including
    /// IndexPraticienCabinet, Avatar and PraticienExterneId, have only DataMember.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    [PeltaTro.Helpers.WSFSchema(index: 0, uri: null, prefix: null, usize: 6, tsize: 0)]
    [PeltaTro.Helpers.RestSyncSourceRoute(uri: "api/Praticien")]
    [PeltaTro.Helpers.MetaReplicaName("Business.Data.Sync.Helpers.PraticienDataChannelProvider")]
    public class PraticienDataContract : BaseDataContract
    {
        /// <summary>
        /// O The Logical Identifier
        /// </summary>
        [PeltaTro.Helpers.WSFSchemaConversion(1, typeof(uint))]
        [System.Runtime.Serialization.DataMember]
        public int PraticienId { get; set; }

        /// <summary>
        /// I The Physical Identifier
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public short IndexPraticienCabinet { get; set; }

        /// <summary>
        /// I Le civilité mr ou mme (une variable de type chaîne peut être utilisée pour stocker une information civilité particulière)
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Civilite { get; set; }

        /// <summary>
        /// O Nom (identité)
        /// </summary>
        [PeltaTro.Helpers.WSFSchemaConversion(2, typeof(string), 30)]
        [System.Runtime.Serialization.DataMember]
        public string Nom { get; set; }

        /// <summary>
        /// X Prenom du praticien
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Prenom { get; set; }

        /// <summary>
        /// X Initiales du Praticien
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Initiales { get; set; }

        /// <summary>
        /// X Couleur du Praticien
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int Couleur { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Byte[] Avatar { get; set; }

        /// <summary>
        /// I Titre du Praticien
        /// </summary>
        [PeltaTro.Helpers.WSFSchemaConversion(4, typeof(string), 120)]
        [System.Runtime.Serialization.DataMember]
        public string Titre { get; set; }

        /// <summary>
        /// I Commentaire libre sur le Praticien
        /// </summary>
        [PeltaTro.Helpers.WSFSchemaConversion(3, typeof(string), 54)]
        [System.Runtime.Serialization.DataMember]
        public string Observation { get; set; }

        /// <summary>
        /// I Tél du Praticien
        /// </summary>
        [PeltaTro.Helpers.WSFSchemaConversion(5, typeof(string), 18)]
        [System.Runtime.Serialization.DataMember]
        public string Telephone { get; set; }

        /// <summary>
        /// I Email du Praticien
        /// </summary>
        [PeltaTro.Helpers.WSFSchemaConversion(6, typeof(string), 128)]
        [System.Runtime.Serialization.DataMember]
        public string Email { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string PraticienExterneId { get; set; }

        /// <summary>
        /// Builds the outbound contract. Avatar is shared by reference, and CabinetId, the user
        /// ids, the dates and IsDeleted are copied as they are.
        /// </summary>
        public static explicit operator PraticienDataContract(Web.Praticien p)
        {
            if (p == null)
                return null;

            int idInt;
            // Example: PraticienExterneId "17" gives 17. A null, empty or non-numeric value fails
            // TryParse, and the cabinet index (say 2) is used instead.
            if (!int.TryParse(p.PraticienExterneId , out idInt))
                idInt = p.IndexPraticienCabinet;

            // PraticienExterneId here is the web PraticienId as text, e.g. 5 becomes "5", so the
            // two ids swap roles across this conversion.
            return new PraticienDataContract()
            {
                Avatar = p.Avatar,
                CabinetId = p.CabinetId,
                Civilite = p.Civilite,
                DateCreated = p.DateCreated,
                DateUpdated = p.DateUpdated,
                IsDeleted = p.IsDeleted,
                UserIdCreated = p.UserIdCreated,
                UserIdUpdated = p.UserIdUpdated,
                PraticienId = idInt,
                PraticienExterneId = p.PraticienId.ToString(),
                IndexPraticienCabinet = p.IndexPraticienCabinet,
                Couleur = p.Couleur,
                Initiales = p.Initiales,
                Observation = p.Observation,
                Titre = p.Titre,
                Email = p.Email,
                Nom = p.Nom,
                Prenom = p.Prenom,
                Telephone = p.Telephone,
            };
        }

        public static explicit operator Web.Praticien(PraticienDataContract p)
        {
            if (p == null)
                return null;

            // IndexPraticienCabinet is the contract PraticienId truncated by the Int16 cast: 17
            // stays 17, but 70000 becomes 4464. The contract's own IndexPraticienCabinet and
            // PraticienExterneId are not read. When Civilite is null, the chained assignment also
            // writes "" back into the source contract, so this cast changes its argument.
            return new Web.Praticien()
            {
                CabinetId = p.CabinetId,
                UserIdCreated = p.UserIdCreated,
                UserIdUpdated = p.UserIdUpdated,
                DateCreated = p.DateCreated,
                DateUpdated = p.DateUpdated,
                IsDeleted = p.IsDeleted,
                Avatar = p.Avatar,
                Civilite = p.Civilite = p.Civilite != null ? p.Civilite : "",
                Email = p.Email,
                IndexPraticienCabinet = (Int16)p.PraticienId ,
                PraticienExterneId = p.PraticienId.ToString() ,
                Couleur = p.Couleur,
                Initiales = p.Initiales,
                Observation = p.Observation,
                Titre = p.Titre,
                Nom = p.Nom,
                Prenom = p.Prenom,
                Telephone = p.Telephone,
            };
        }
    }
}
