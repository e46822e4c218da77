namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3101
    /// </summary>
    public class G3101_Niveau_Activite : GroupeBase
    {
        /// <summary>
        /// The act code, with the activity at position 1.
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeActe { get; set; }
        [DataInGroupSV(1)]
        public int CodeActivite { get; set; }
    }
}
