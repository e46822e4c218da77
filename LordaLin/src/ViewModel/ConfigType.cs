namespace LordaLin.ViewModel
{
    /// <summary>
    /// Types de config
    /// </summary>
    public enum ConfigType
    {
        /// <summary>
        /// Couronne is 0 and Bridge is 1 by declaration order.
        /// </summary>
        Couronne,
        Bridge
    }
}
