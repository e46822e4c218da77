namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Identification du Professionnel de santé ayant réalisé l'acte
    /// </summary>
    public class G1120_IdentPS : GroupeBase
    {
        /// <summary>
        /// Numéro de facturation PS
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroFacturationPS { get; set; }
        /// <summary>
        /// Clé de facturation PS
        /// </summary>
        [DataInGroupSV(1)]
        public string CleFacturationPS { get; set; }
        /// <summary>
        /// Nom PS
        /// </summary>
        [DataInGroupSV(2)]
        public string NomPS { get; set; }
        /// <summary>
        /// Prénom PS
        /// </summary>
        [DataInGroupSV(3)]
        public string PrenomPS { get; set; }
        /// <summary>
        /// Code conventionnel PS
        /// </summary>
        [DataInGroupSV(4)]
        public char CodeConventionel { get; set; }
        /// <summary>
        /// Code spécialité
        /// </summary>
        [DataInGroupSV(5)]
        public string CodeSpecialite { get; set; }
        /// <summary>
        /// Code zone tarif
        /// </summary>
        [DataInGroupSV(6)]
        public string CodeZoneTarifaire { get; set; }
        /// <summary>
        /// Code zone tarif IK
        /// </summary>
        [DataInGroupSV(7)]
        public string CodeZoneIK { get; set; }
        /// <summary>
        /// Code agrément 1
        /// </summary>
        [DataInGroupSV(8)]
        public string CodeAgrement1 { get; set; }
        /// <summary>
        /// Code agrément 2
        /// </summary>
        [DataInGroupSV(9)]
        public string CodeAgrement2 { get; set; }
        /// <summary>
        /// Code agrément 3
        /// </summary>
        [DataInGroupSV(10)]
        public string CodeAgrement3 { get; set; }
        /// <summary>
        /// Condition exercice
        /// </summary>
        [DataInGroupSV(11)]
        public string ConditionExcercice { get; set; }
    }
}
