namespace LordaLin.ViewModel.PEC
{
    /// <summary>
    /// Type de saisie des PECs
    /// </summary>
    public enum SaisiePECType
    {
        /// <summary>
        /// ParActes is zero and is therefore the default entry type.
        /// </summary>
        ParActes = 0,
        PourFse
    }
}
