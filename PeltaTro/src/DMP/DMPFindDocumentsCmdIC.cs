/*
 * Request body for the hl_findDocuments command. The constructor fixes the inherited command name,
 * and the properties become search filters in the JSON. Every date bound is plain text, and the
 * status, visibility and flag fields are numbers.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPFindDocumentsCmdIC : DMPInsBaseCommand
    {
        public DMPFindDocumentsCmdIC()
        {
            // Set in the constructor so each new instance already names its command without any
            // setup by the caller.
            Command = "hl_findDocuments";
        }

        /// <summary>
        /// Each of these filter objects holds a single value under the key "#0", so one category,
        /// one format and one practice setting can be sent.
        /// </summary>
        [JsonProperty("Categories")]
        public DMPDocumentCategorie DocumentCategories { get; set; }

        [JsonProperty ("Formats")]
        public DMPDocumentFormat DocumentFormats { get; set; }

        [JsonProperty ("Practices")]
        public DMPPracticeSetting PracticeSettings { get; set; }

        /// <summary>
        /// Bottom and Top pairs bound each date filter. The strings are sent exactly as given, so
        /// they must already be 14-digit YYYYMMDDHHMMSS text.
        /// </summary>
        [JsonProperty("s_creationDateBottom")]
        public string CreationDateBottom { get; set; } // Date YYYYMMDDHHMMSS

        [JsonProperty ("s_creationDateTop")]
        public string CreationDateTop { get; set; } // Date YYYYMMDDHHMMSS

        [JsonProperty("s_serviceStartDateTop")]
        public string ServiceStartDateTop { get; set; } // Date YYYYMMDDHHMMSS

        [JsonProperty ("s_serviceStartDateBottom")]
        public string ServiceStartDateBottom { get; set; } // Date YYYYMMDDHHMMSS

        [JsonProperty("s_serviceStopDateTop")]
        public string ServiceStopDateTop { get; set; } // Date YYYYMMDDHHMMSS

        [JsonProperty("s_serviceStopDateBottom")]
        public string ServiceStopDateBottom { get; set; } // Date YYYYMMDDHHMMSS


        [JsonProperty("s_submissionDateTop")]
        public string SubmissionDateTop { get; set; } // Date YYYYMMDDHHMMSS

        [JsonProperty("s_submissionDateBottom")]
        public string SubmissionDateBottom { get; set; } // Date YYYYMMDDHHMMSS


        /// <summary>
        /// An unset enum property stays 0, which matches no member of these enums if they are
        /// numbered like the others here.
        /// </summary>
        [JsonProperty("i_status")]
        public DMPDocumentStatus DocumentStatus { get; set; } 

        [JsonProperty("i_visibility")]
        public DMPDocumentVisibility DocumentVisibility { get; set; }

        /// <summary>
        /// An int rather than a bool, so it serializes as a number and is 0 when left unset.
        /// </summary>
        [JsonProperty("i_disableMetadataSearch")]
        public int DisableMetaDataSearch { get; set; }
    }
}
