namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Group 2000, the first field after the prestation number; GetNumberGroupe reads its number
    /// 2000 from characters 1 to 4 of the class name.
    /// </summary>
    public class G2000_ForcageAMOActe : GroupeActeBase
    {
        /// <summary>
        /// Indicateur Forçage AMO
        /// O	Forcer l’acte a l’AMO sur la base du médecin adhérent
        /// N	Forcer l’acte a l’AMO sur la base du médecin non adhérent
        /// Espace	L’acte doit etre forcé avec la meilleure compatibilité trouvé (base sur médecin adhérent en priorité)
        /// </summary>
        [DataInGroupSV(1)]
        public string IndForcageAMO { get; set; }
    }
}
