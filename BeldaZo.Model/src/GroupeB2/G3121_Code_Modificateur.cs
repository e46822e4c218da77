namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3121
    /// </summary>
    public class G3121_Code_Modificateur : GroupeBase
    {
        /// <summary>
        /// Group 3121 holds only the modifier code, at position 0.
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeModificateur { get; set; }
    }
}
