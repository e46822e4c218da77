using PeltaTro.DMP;
using Newtonsoft.Json;

namespace PeltaTro.DMP
    {
    /// <summary>
    /// Class exposant les informations du patient dans la liste des patients
    /// accessible depuis les DMP.
    /// </summary>
    public class DMPAccesiblePatient
        {
        /// <summary>
        /// Flag positionné par le proxy INSI en fonction des informations du PatientAccessRights qui
        /// indique si le patient a été traité par le praticien
        /// </summary>
        [JsonProperty("i_treatingPhysician")]
        public string TreatingPhysician { get; set; }

        /// <summary>
        /// Dates come as proxy strings and are not parsed here.
        /// </summary>
        [JsonProperty("s_birthday")]
        public string Birthday { get; set; }

        [JsonProperty("s_ins")]
        public string INS { get; set; }

        /// <summary>
        /// INSC is carried next to INS for patients who still have only the older identifier.
        /// </summary>
        [JsonProperty("s_insC")]
        public string INSC { get; set; }

        /// <summary>
        /// Last access, addition and update dates can each be missing for a patient.
        /// </summary>
        [JsonProperty("s_lastAccessDate")]
        public string LastAccesDate { get; set; }

        [JsonProperty("s_lastAddDate")]
        public string LastAddDate { get; set; }

        [JsonProperty("s_lastUpdateDate")]
        public string LastUpdateDate { get; set; }

        [JsonProperty("s_patientBirthName")]
        public string PatientBirthName { get; set; }

        [JsonProperty("s_patientGivenName")]
        public string PatientGivenName { get; set; }

        [JsonProperty("s_patientName")]
        public string PatientName { get; set; }
        }
    }
