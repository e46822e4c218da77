using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{

    /// <summary>
    /// Fee code record mapped field by field onto a legacy record through CaldelixConversion; the
    /// MaxLength values give the fixed field widths, so widening one changes the record layout.
    /// </summary>
    public class CodeSecuV3
    {
        /// <summary>
        /// Contient la raison sociale d'assurance maladie, 
        /// initialis?e par le service constructeur sur 2 caract?res
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("cabinet")]
        public string cabinet           { get; set; }
        /// <summary>
        /// Contient la codification de l'acte, sur 5 caract?res, code sous lequel on trouve le lib?ll? de l'acte
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("CodeSS")]
        public string CodeSS            { get; set; }
        /// <summary>
        /// Montant pour un acte en francs, pour un medicament par boite
        /// </summary>
        [CaldelixConversion("Tarifs1", CaldelixTypeV3 = "JMONT")]
        public decimal Tarifs1          { get; set; }
        /// <summary>
        /// Montant pour un acte en ECU
        /// </summary>
        [CaldelixConversion("Tarifs2", CaldelixTypeV3 = "JMONT")]
        public decimal Tarifs2          { get; set; }
        /// <summary>
        /// Montant pour un acte en CHF
        /// </summary>
        [CaldelixConversion("Tarifs3", CaldelixTypeV3 = "JMONT")]
        public decimal Tarifs3          { get; set; }
        /// <summary>
        /// Valable du ... actif si inferieur ou = a la date systeme du poste client
        /// </summary>
        [CaldelixConversion("Dat1SS", CaldelixTypeV3 = "JDATL")]
        public System.DateTime Dat1SS    { get; set; }
        /// <summary>
        /// Valable au ...
        /// </summary>
        [CaldelixConversion("Dat2SS", CaldelixTypeV3 = "JDATL")]
        public System.DateTime Dat2SS    { get; set; }

        /// <summary>
        /// Flags mapped with the JFLG conversion type, unlike the plain bool fields of the patient
        /// records, which carry no type.
        /// </summary>
        [CaldelixConversion("IsSnir", CaldelixTypeV3 = "JFLG")]
        public bool IsSnir              { get; set; }

        /// <summary>
        /// One euro flag per tariff column, so Tarifs1 pairs with IsEuroTarif1, Tarifs2 with
        /// IsEuroTarif2 and Tarifs3 with IsEuroTarif3.
        /// </summary>
        [CaldelixConversion("IsEuroTarif1", CaldelixTypeV3 = "JFLG")]
        public bool IsEuroTarif1        { get; set; }
        [CaldelixConversion("IsEuroTarif2", CaldelixTypeV3 = "JFLG")]
        public bool IsEuroTarif2        { get; set; }
        [CaldelixConversion("IsEuroTarif3", CaldelixTypeV3 = "JFLG")]
        public bool IsEuroTarif3        { get; set; }
    }
}
