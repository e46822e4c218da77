namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3220
    /// </summary>
    public class G3220_Compatibilite_ActeActivite_Executant : GroupeBase
    {

        /// <summary>
        /// Code Specialite de l'executant
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeSpecialiteExecutant { get; set; }

        /// <summary>
        /// Code Acte
        /// </summary>
        [DataInGroupSV(1)]
        public string CodeActe { get; set; }

        /// <summary>
        ///Code Activite
        /// </summary>
        [DataInGroupSV(2)]
        public int CodeActivite { get; set; }
    }
}
