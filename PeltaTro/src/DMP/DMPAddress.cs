using System;
using Newtonsoft.Json;

namespace PeltaTro.DMP
    {
    /// <summary>
    /// Structure d'échange pour les adresses de la Base INSi
    /// </summary>
    public class DMPAddress
    {
        /// <summary>
        /// Type d'adresse (Normal, ...)
        /// </summary>
        [JsonProperty("i_type")]
        public DMPAddressType Type { get; set; }

        /// <summary>
        /// Pays
        /// </summary>
        [JsonProperty("s_country")]
        public string Country { get; set; }

        /// <summary>
        /// Région, état
        /// </summary>
        [JsonProperty("s_state")]
        public string Region { get; set; }

        /// <summary>
        /// Ville
        /// </summary>
        [JsonProperty("s_city")]
        public string City { get; set; }

        /// <summary>
        /// Code postal
        /// </summary>
        [JsonProperty("s_postalCode")]
        public string PostalCode { get; set; }

        /// <summary>
        /// Numero de voie
        /// </summary>
        [JsonProperty("s_houseNumber")]
        public string HouseNumber { get; set; }

        /// <summary>
        /// Numero de voie numerique
        /// </summary>
        [JsonProperty("s_houseNumberNumeric")]
        public string HouseNumberNumeric { get; set; }

        /// <summary>
        /// Type de voie (Rue)
        /// </summary>
        [JsonProperty("i_streetNameType")]
        public DMPStreetType StreetType { get; set; }

        /// <summary>
        /// Nom de la voie
        /// </summary>
        [JsonProperty("s_streetName")]
        public string StreetName { get; set; }

        /// <summary>
        /// Autre localisateur (Sur le plan)
        /// </summary>
            [JsonProperty("s_additionalLocator")]
        public string AdditionalLocator { get; set; }

        /// <summary>
        /// Batiment, complément
        /// </summary>
        [JsonProperty("s_unitId")]
        public string AddressComplement { get; set; }

        /// <summary>
        /// boite postale
        /// </summary>
        [JsonProperty("s_postBox")]
        public string PostBox { get; set; }

        /// <summary>
        /// … Toujours utiliser besoin calculé a posteriori
        /// </summary>
        [JsonProperty("s_precInct")]
        public string Hamlet { get; set; }
    }
}
