namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3120
    /// </summary>
    public class G3120_Code_Caisse : GroupeBase
    {
        /// <summary>
        /// Group 3120 holds only the fund code, at position 0.
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeCaisse { get; set; }
    }
}
