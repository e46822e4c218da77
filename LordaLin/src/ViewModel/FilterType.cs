namespace LordaLin.ViewModel
{
    /// <summary>
    /// Filtres possibles
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// Defined as a bit, so further filters can be added as flags and combined.
        /// </summary>
        DevisElement = (1 << 0)
    }
}
