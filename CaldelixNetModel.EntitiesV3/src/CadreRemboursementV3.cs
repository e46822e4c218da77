using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Reimbursement settings for the electronic care sheet, filled in when the sheet is built.
    /// </summary>
    public class CadreRemboursementV3
    {
        /// <summary>
        /// Le cadre de remboursement de la feuille de soins électronique.
        ///  Ce champ sera alimenté lors de l'élaboration de la feuille de soins électronique.
        ///  1 : ligne de RO
        ///  2 : ligne de RC
        ///  3 : ligne de RO + ligne de RC
        /// </summary>
        [CaldelixConversion("CadreRemb")]
        public short CadreRemb                      { get; set; }

        /// <summary>
        /// Avance du remboursement des frais.
        ///  1 : le professionnel demande l'avance
        ///  2 : le professionnel ne demande pas l'avance
        ///  3 : l'avance est interdite
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("AvanceFrais")]
        public string AvanceFrais                   { get; set; }

        /// <summary>
        /// Code de la monnaie utilisée pour le paiement (EUR, CHF, ...)
        /// ('€' par défaut)
        /// </summary>
        [MaxLength(3)]
        [CaldelixConversion("Monnaie")]
        public string Monnaie                       { get; set; }
    }
}
