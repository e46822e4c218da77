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
        /// Same state as Plafonne, under the name the bridge validation gives it
        /// </summary>
        Plafond = Plafonne,

        /// <summary>
        /// ‘L’ = Modif manuelle honoraires sur acte L tarif libre
        /// </summary>
        TarifLibre,

        /// <summary>
        /// ‘R' = Modif manuelle remboursement à 0 pour Non Remboursé
        /// </summary>
        NonRemboursable,

        /// <summary>
        /// Acte de bridge pris en charge dont les honoraires sont fixés par l'outil bridge (remplacement par le praticien)
        /// </summary>
        PsReplacement
    }
}
