using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Wraps the practitioner who performed the act together with the role played.
    /// </summary>
    public class DMPPerformer
    {
        /// <summary>
        /// Identity of the person having performed the act that lead to the creation of the document
        /// </summary>
        [JsonProperty("Hp")]
        public DMPHealthPracticioner HealthPracticioner { get; set; }
        
        /// <summary>
        /// Role played by the input entity
        /// </summary>
        [JsonProperty("i_role")]
        public DMPPerformerRole Role { get; set; }
    }
    
}
