namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Contexte de la convention
    /// </summary>
    public class G1330_Compl_AMC : GroupeBase
    {
        /// <summary>
        /// Numéro opérateur ou AMC
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroOperateurOuAMC { get; set; }
        /// <summary>
        /// Contexte convention AMC
        /// </summary>
        [DataInGroupSV(1)]
        public string ContexteConventionAMC { get; set; }
    }
}
