using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// One document entry as returned by hl_findDocuments. Dates are strings passed through
    /// unparsed, so callers must parse them themselves. TypeCode and DocumentFormat are the values
    /// to send back when fetching content through hl_getDocumentContentByUniqueId.
    /// </summary>
    public class DMPDocument
    {
        /// <summary>
        /// Unique identifier of the document
        /// </summary>
        [JsonProperty("s_uniqueId")]
        public string UniqueId { get; set; }

        /// <summary>
        /// Title of the document
        /// </summary>
        [JsonProperty("s_title")]
        public string Title { get; set; }

        /// <summary>
        /// Description of the document
        /// </summary>
        [JsonProperty("s_description")]
        public string Description { get; set; }

        /// <summary>
        /// DMP classification code of the document
        /// </summary>
        [JsonProperty("s_classCode")]
        public DMPClasseCode DocumentClasseCode { get; set; }

        /// <summary>
        /// Identification code corresponding to the type of document. 
        /// The value of this attribute must correspond to the value of the attribute "s_classCode" of the command "hl_getDocumentContentByUniqueId"
        /// </summary>
        [JsonProperty("s_typeCode")]
        public string TypeCode { get; set; }

        /// <summary>
        /// Creation date of the document for the document record on the DMP
        /// </summary>
        [JsonProperty("s_creationDate")]
        public string CreationDate { get; set; }

        /// <summary>
        /// Start date of the service
        /// </summary>
        [JsonProperty("s_serviceStartDate")]
        public string ServiceStartDate { get; set; }

        /// <summary>
        /// Stop date of the service
        /// </summary>
        [JsonProperty("s_serviceStopDate")]
        public string ServiceStopDate { get; set; }

        /// <summary>
        /// The code identifying the category of the health facility where the act was performed corresponding to the value "HealthcareFacilityTypeCode" of the CDA.
        /// </summary>
        [JsonProperty("s_healthCareFacilityTypeCode")]
        public string HealthcareFacilityTypeCode { get; set; }

        /// <summary>
        /// Code identifying the discipline in which the act was performed corresponding to the "PracticeSettingCode" of the CDA
        /// </summary>
        [JsonProperty("s_practiceSettingCode")]
        public string PracticeSettingCode { get; set; }

        /// <summary>
        /// String dates are not validated on deserialisation; a malformed value only fails where a
        /// caller parses it.
        /// </summary>
        [JsonProperty("s_submissionDate")]
        public string SubmissionDate { get; set; }

        /// <summary>
        /// Identifier of the submission set the document was submitted in.
        /// </summary>
        [JsonProperty("s_submissionSetId")]
        public string SubmissionSetId { get; set; }

        /// <summary>
        /// UuId is distinct from UniqueId; the content commands accept either one (s_documentUuid
        /// or s_documentUniqueId).
        /// </summary>
        [JsonProperty("s_uuid")]
        public string UuId { get; set; }

        /// <summary>
        /// PreviousUuId and NextUuId link versions of the same document; either may be empty at the
        /// ends of the chain.
        /// </summary>
        [JsonProperty("s_previousUuid")]
        public string PreviousUuId { get; set; }

        /// <summary>
        /// Uuid of the following version, if any.
        /// </summary>
        [JsonProperty("s_nextUuid")]
        public string NextUuId { get; set; }

        /// <summary>
        /// Enum of the status the document can be
        /// </summary>
        [JsonProperty("i_document_Status")]
        public DMPDocumentStatus DocumentStatus { get; set; }

        /// <summary>
        /// Defines whether or not the document can be displayed on a user's portal.
        /// </summary>
        [JsonProperty("i_document_Visibility")]
        public DMPDocumentVisibility DocumentVisibility { get; set; }

        /// <summary>
        /// Value corresponding to the format of the document, the value of this attribute must match the value "DocumentFormat" of the command "hl_getDocumentContentByUniqueId".
        /// </summary>
        [JsonProperty("i_document_Format")]
        public DMPDocumentTechnicalFormat DocumentFormat { get; set; }

        /// <summary>
        /// List of author of the document
        /// </summary>
        [JsonProperty("Authors")]
        public List<DMPAuthor> Authors { get; set; }

        /// <summary>
        /// List of Event Code (code list = 1.2.250.1.213.1.1.3.11) identifying the nature of the act performed, the behavior or the drugs administered
        /// </summary>
        [JsonProperty("EventCodes")]
        public List<DMPEventCode> EventCodes { get; set; }

        /// <summary>
        /// Handler
        /// </summary>
        [JsonProperty("i_handle")]
        public int Handle { get; set; }
    }
}
