using System.Collections.Generic;

namespace PeltaTro.DMP
    {
    using Newtonsoft.Json;

    /// <summary>
    /// Demande de codes interoperabitlité du DMP
    /// </summary>
    public class DMPGetInteropCodesCmdIC: SessionBaseCommandIC
        {
        public DMPGetInteropCodesCmdIC() => Command = "hl_getInteropCodes";

        /// <summary>
        /// Ids of the code lists to fetch; the result below groups them by list.
        /// </summary>
        [JsonProperty("s_codeIds")]
        public List<string> CodeIds { get; set; }

        }

    /// <summary>
    /// Codes d'intéroperabilité des metadonnées de document du DMP
    /// </summary>
    public class DMPInteropCode
        {
        /// <summary>
        /// Code de l'élément du référenciel, ce que nous stockons dans le DMP
        /// </summary>
        [JsonProperty("s_code")]
        public string Code { get; set; }

        /// <summary>
        /// Nom de la nomemclature
        /// </summary>
        [JsonProperty("s_codeSystem")]
        public string CodeSystem { get; set; }

        /// <summary>
        /// Libelle du code
        /// </summary>
        [JsonProperty("s_displayName")]
        public string DisplayName { get; set; }
        }

    /// <summary>
    /// Resultat de la commande de recupération de la commande de recuperation de code dmp
    /// </summary>
    public class DMPGetInteropCodesResultIC : StatusResultIC
        {
        /// <summary>
        /// Formats des documents du DMP
        /// </summary>
        [JsonProperty("docFormats")]
        public List<DMPInteropCode> DocumentFormats { get; set; }

        /// <summary>
        /// Liste des codes de Types de document
        /// </summary>
        [JsonProperty("docTypes")]
        public List<DMPInteropCode> DocumentTypes { get; set; }

        /// <summary>
        /// Liste des codes de categories
        /// </summary>
        [JsonProperty("docCategories")]
        public List<DMPInteropCode> DocumentCategories { get; set; }

        /// <summary>
        /// Liste des correspondances entre types et catégories
        /// </summary>
        [JsonProperty("docTypesToDocCategories")]
        public List<DMPInteropCode> DocumentTypesToCategories { get; set; }

        /// <summary>
        /// Liste des codes de type obseletes au profit d'autres type
        /// </summary>
        [JsonProperty("docTypesHistory")]
        public List<DMPInteropCode> DocumentTypesHistory { get; set; }

        /// <summary>
        /// Liste de correspondance codification CyveLix vers Codification DMP des types de document 
        /// </summary>
        [JsonProperty("docTypesTranslation")]
        public List<DMPInteropCode> DocumentTypesTranslation { get; set; }


        }

    }
