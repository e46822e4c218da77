using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    ///     Clé de recherche S S, cette classe ne doit servir QUE pour la restriction côté v2 (+ 1250 codes dans les 'Codes SS')
    /// </summary>
    public class CodeSecuV3
    {
        /// <summary>
        ///     Le code cabinet
        /// </summary>
        /// <value>Longueur maximale : 2</value>
        [MaxLength(2)]
        [CaldelixConversion("cabinet")]
        public string cabinet { get; set; }

        /// <summary>
        ///     Le code SS
        /// </summary>
        /// <value>Longueur maximale : 5</value>
        [MaxLength(5)]
        [CaldelixConversion("CodeSS")]
        public string CodeSS { get; set; }

        /// <summary>
        ///     Le tarif 1
        /// </summary>
        [CaldelixConversion("Tarifs1", CaldelixTypeV3 = "JMONT")]
        public decimal Tarifs1 { get; set; }

        /// <summary>
        ///     Le tarif 2
        /// </summary>
        [CaldelixConversion("Tarifs2", CaldelixTypeV3 = "JMONT")]
        public decimal Tarifs2 { get; set; }

        /// <summary>
        ///     Le tarif 3
        /// </summary>
        [CaldelixConversion("Tarifs3", CaldelixTypeV3 = "JMONT")]
        public decimal Tarifs3 { get; set; }

        /// <summary>
        ///     Date du tarif 1
        /// </summary>
        [CaldelixConversion("Dat1SS", CaldelixTypeV3 = "JDATL")]
        public DateTime Dat1SS { get; set; }

        /// <summary>
        ///     Date du tarif 2
        /// </summary>
        [CaldelixConversion("Dat2SS", CaldelixTypeV3 = "JDATL")]
        public DateTime Dat2SS { get; set; }

        /// <summary>
        ///     Acte NGAP conforme à la nomenclature SNIR
        /// </summary>
        [CaldelixConversion("IsSnir", CaldelixTypeV3 = "JFLG")]
        public bool IsSnir { get; set; }

        #region TEUF

        /// <summary>
        ///     Le tarif 1 en euro si champs spécifié
        /// </summary>
        [CaldelixConversion("IsEuroTarif1", CaldelixTypeV3 = "JFLG")]
        public bool IsEuroTarif1 { get; set; }

        /// <summary>
        ///    Le tarif 2 en euro si champs spécifié
        /// </summary>
        [CaldelixConversion("IsEuroTarif2", CaldelixTypeV3 = "JFLG")]
        public bool IsEuroTarif2 { get; set; }

        /// <summary>
        ///     Le tarif 3 en euro si champs spécifié
        /// </summary>
        [CaldelixConversion("IsEuroTarif3", CaldelixTypeV3 = "JFLG")]
        public bool IsEuroTarif3 { get; set; }

        #endregion
    }
}
