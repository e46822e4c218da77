namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// ( Ce code permet de juger le type de prothèse si celle-ci est plurale )
    /// </summary>
    public enum Soin3CODEGR : byte
    {
        /// <summary>
        /// Values run from 0 in declaration order; reordering them changes the stored codes.
        /// </summary>
        NONE , // ( Indefini )
        INTER_MATERIAU_1, // (Cet inter est mère d'une prothèse de N matériau_1)
        INTER_MATERIAU_2, // (Cet inter est mère d'une prothèse de N matériau_2)
        /// <summary>
        /// Pillar values follow the inter values; each pair differs only by material.
        /// </summary>
        PILIER_MATERIAU_1, // (Cet inter est mère d'une prothèse de N matériau_1)
        PILIER_MATERIAU_2, // (Cet inter est mère d'une prothèse de N matériau_2)
    }
}
