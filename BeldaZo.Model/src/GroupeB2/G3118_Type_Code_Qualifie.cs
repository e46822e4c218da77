namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3118
    /// </summary>
    public class G3118_Type_Code_Qualifie : GroupeBase
    {
        /// <summary>
        /// The code at position 0, paired with its label at position 1.
        /// </summary>
        [DataInGroupSV(0)]
        public string Code { get; set; }

        [DataInGroupSV(1)]
        public string Libelle { get; set; }
    }
}
