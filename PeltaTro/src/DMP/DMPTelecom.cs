using System;
using Newtonsoft.Json;

namespace PeltaTro.DMP
    {
    /// <summary>
    /// Structure d'échange pour les telecoms de la Base INSi
    /// </summary>
    public class DMPTelecom
    {
        /// <summary>
        /// Type de telecom (Telephone, email etc)
        /// </summary>
        [JsonProperty("i_type")]
        public DMPTelecomType Type { get; set; }

        /// <summary>
        /// Usage associé (Personnel, travail, etc)
        /// </summary>
        [JsonProperty("i_usage")]
        public DMPTelecomUse Use { get; set; }

        /// <summary>
        /// Valeur de l'utilisation ('0100000000' ou 'prenom.nom@domaine.example')
        /// </summary>
        [JsonProperty("s_value")]
        public string Value { get; set; }
    }
    }
