namespace CalbeVo {
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no mode.
    /// </summary>
    public enum AccessMode {
        PCSC = 1, // Comm avec CPS
        GALSS = 2, // envoi et traitement en direct
        TERMINAL = 3, // Envoi et traitement en direct
        REF = 4, // comme julierdv - webapi
    }
}
