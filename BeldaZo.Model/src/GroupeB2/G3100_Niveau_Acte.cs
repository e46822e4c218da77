namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3100
    /// </summary>
    public class G3100_Niveau_Acte : GroupeBase
    {
        /// <summary>
        /// Unlike act groups, this group starts its data at position 0 with no prestation number.
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeActe { get; set; }
    }
}
