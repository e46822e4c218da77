namespace CaldelixNetLib.Interop
{
    /// <summary>
    /// Keys of the file agenda log, to select type od date compare by key (rdv or log)
    /// </summary>
    public enum AgendaLogKey
    {
        /// <summary>
        /// Find key of log agenda (date of write rdv)
        /// </summary>
        JourLog,
        /// <summary>
        /// Find key of rdv agenda (date of rdv)
        /// </summary>
        JourRDV,
        AGENDALOG_JOUR = JourLog,
        AGENDALOG_JOURRDV = JourRDV,
    }
}
