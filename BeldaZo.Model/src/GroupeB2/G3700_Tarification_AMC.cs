namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3700
    /// </summary>
    public class G3700_Tarification_AMC : GroupeBase
    {
        /// <summary>
        /// Both flags are kept as raw strings at positions 0 and 1.
        /// </summary>
        [DataInGroupSV(0)]
        public string TopCMU { get; set; }

        [DataInGroupSV(1)]
        public string TopMedecinReferant { get; set; }  
    }
}
