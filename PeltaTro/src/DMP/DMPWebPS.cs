using System.Collections.Generic;

namespace PeltaTro.DMP
{
    using Newtonsoft.Json;

    /// <summary>
    /// Classe de base pour toutes les commandes utilisant l'ins
    /// </summary>
    public abstract class DMPInsBaseCommand : SessionBaseCommandIC
    {
        /// <summary>
        /// INS of the patient, sent as one string; every derived command needs it.
        /// </summary>
        [JsonProperty("s_ins")]
        public string INS { get; set; }

    }

    /// <summary>
    /// Commande de recuperation d'URL des services web du DMP pour chaque type de document du DMP
    /// </summary>
    public class DMPWebPSUrls : DMPInsBaseCommand
    {
        /// <summary>
        /// Asks for one web service URL per shared record document type for the INS above.
        /// </summary>
        public DMPWebPSUrls() => Command = "hl_getWebPsDmpUrls";

    }

    /// <summary>
    /// Resultat de commande <see cref="DMPWebPSUrls"/> 
    /// </summary>
    public class DMPWebPSUrlsResult : StatusResultIC
    {
        /// <summary>
        /// Plain list of URLs, with no document type attached.
        /// </summary>
        [JsonProperty("Urls")]
        public List<string> Urls { get; set; }

    }
}
