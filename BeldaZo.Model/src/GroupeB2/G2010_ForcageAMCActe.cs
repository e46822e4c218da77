namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Group 2010, same layout as group 2000: prestation number at position 0, indicator at
    /// position 1.
    /// </summary>
    public class G2010_ForcageAMCActe : GroupeActeBase
    {

        /// <summary>
        /// Indicateur Forçage AMC
        /// O	Forcer l’acte à l’AMC
        /// N	NA, ne pas tenir compte de l’AMC, c’est le comportement par défaut s’il n’est pas valorisé.
        /// </summary>
        [DataInGroupSV(1)]
        public string IndForcageAMC { get; set; }

    }
}
