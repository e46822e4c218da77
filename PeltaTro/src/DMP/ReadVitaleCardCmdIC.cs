/*
 * Defines the vitale card read request and its reply. The constructor fixes the command name, and
 * the reply carries a numeric card status, its text and the list of patients read from the card.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Lit des donées de carte vitale
    /// </summary>
    public class ReadVitaleCardCmdIC : SessionBaseCommandIC
    {
        public ReadVitaleCardCmdIC() => Command = "hl_readVitaleCard";
    }

    /// <summary>
    /// Décrit les infos accessible sur un bénéficiaire de vitale
    /// Index INSL 2 ->1 1 ->2
    /// </summary>
    public class Patient
    {
        /// <summary>
        /// Each patient is read from snake-style keys such as i_birthRank and s_certifiedNir.
        /// </summary>
        [JsonProperty("i_birthRank")]
        public int BirthRank { get; set; }

        [JsonProperty("i_quality")]
        public int Quality { get; set; }

        [JsonProperty("s_birthday")]
        public string BirthDay { get; set; }

        [JsonProperty("s_birthname")]
        public string BirthName { get; set; }

        [JsonProperty("s_certifiedNir")]
        public string CertifiedNIR { get; set; }

        [JsonProperty("s_given")]
        public string FirstName { get; set; }

        [JsonProperty("s_insC")]
        public string INSC { get; set; }

        [JsonProperty("s_name")]
        public string Name { get; set; }

        [JsonProperty("s_nir")]
        public string NIR { get; set; }
    }

    /// <summary>
    /// Résultat de lecture de vitale
    /// </summary>
    public class ReadVitaleCardResultIC : StatusResultIC
    {
        [JsonProperty("i_cardStatus")]
        public int CardStatus { get; set; }

        [JsonProperty("s_cardStatusText")]
        public string CardStatusText { get; set; }

        /// <summary>
        /// This property has no JsonProperty, so Json.NET binds it by property name, and on read
        /// the match ignores case.
        /// </summary>
        public List<Patient> Patients { get; set; }
    }

    
}
