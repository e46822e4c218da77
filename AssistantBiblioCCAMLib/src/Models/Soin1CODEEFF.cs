namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Bit flags held in one byte; values are powers of two and are meant to be combined, with
    /// INDEFINI meaning no flag is set.
    /// </summary>
    public enum Soin1codeEff : byte
    {

        /// <summary>
        /// Keep each new value a distinct power of two within the byte; 128 is the last free bit.
        /// </summary>
        INDEFINI = (0),
        /// <summary>
        /// (cet acte s'efface à la place de celui du dessous)
        /// </summary>
        FLAGEFFACEACTES = (1),
        /// <summary>
        /// (cet acte s'efface à la place de celui du dessus pour cette dent)
        /// </summary>
        FLAGEFFACEDENT  = (2),
        /// <summary>
        /// ( cet acte a été appliqué sur plusieurs dents )
        /// </summary>
        FLAGPLUSIEURSDENTS   = (4),
        /// <summary>
        /// ( cet acte ne concerne aucune dent)
        /// </summary>
        FLAGAUCUNEDENT   = (8) ,
        /// <summary>
        /// ( cet acte concerne plusieurs dents qui ne sont pas contigues)
        /// </summary>
        FLAGDENTSDISJOINTES    = (16),
        /// <summary>
        /// ( cet acte ne doit pas apparaitre dans Cyvelix Dentaire)
        /// </summary>
        FLAGACTEINVISIBLE  = (32) ,
        /// <summary>
        /// (cet acte ne doit pas apparaitre dans le total de Cyvelix Dentaire)
        /// </summary>
        FLAGACTENONTOTALISE   = (64),
        /// <summary>
        /// ( cet acte Secondaire concerne plusieurs dents)
        /// </summary>
        FLAGDENTSECONDAIRE   = (128),
    }
}
