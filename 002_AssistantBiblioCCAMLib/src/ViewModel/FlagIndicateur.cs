namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// Enumeration des états des DataFlags Cyvelix
    /// </summary>
    public enum FlagIndicateur
    {
        /// <summary>
        /// Etat non défini ou non renseigné
        /// </summary>
        Aucun = 0,

        /// <summary>
        /// ‘O' = Modif manuelle honoraires sur acte O tarif opposable
        /// </summary>
        Opposable,

        /// <summary>
        /// ‘P' = Modif manuelle honoraires sur acte P tarif opposable plafonné
        /// </summary>
        Plafonne,

        /// <summary>
        /// ‘L’ = Modif manuelle honoraires sur acte L tarif libre
        /// </summary>
        TarifLibre,

        /// <summary>
        /// ‘R' = Modif manuelle remboursement à 0 pour Non Remboursé
        /// </summary>
        NonRemboursable
    }
}
