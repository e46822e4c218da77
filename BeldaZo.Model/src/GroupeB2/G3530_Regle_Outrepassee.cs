namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3530
    /// </summary>
    public class G3530_Regle_Outrepassee : GroupeBase
    {
        /// <summary>
        /// Identifies the prestation whose rule was forced.
        /// </summary>
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }

        [DataInGroupSV(1)]
        public string RegleForcee { get; set; }
    }
}
