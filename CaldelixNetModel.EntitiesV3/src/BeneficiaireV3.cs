using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Beneficiary details as read from the card: name, five address lines, birth date, rank,
    /// quality, rights and the nested proof of rights.
    /// </summary>
    public class BeneficiaireV3
    {
        /// <summary>
        /// Nom usuel du bénéficiaire (30 caractères max)
        /// </summary>
        [MaxLength(27)]
        [CaldelixConversion("NomUsuel")]
        public string NomUsuel              { get; set; }

        /// <summary>
        /// 1ère ligne d'adresse du bénéficiaire (code postal, commune)
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("Adresse1")]
        public string Adresse1              { get; set; }

        /// <summary>
        /// 2ème ligne d'adresse du bénéficiaire
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("Adresse2")]
        public string Adresse2              { get; set; }

        /// <summary>
        /// 3ème ligne d'adresse du bénéficiaire
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("Adresse3")]
        public string Adresse3              { get; set; }

        /// <summary>
        /// 4ème ligne d'adresse du bénéficiaire
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("Adresse4")]
        public string Adresse4              { get; set; }

        /// <summary>
        /// 5ème ligne d'adresse du bénéficiaire
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("Adresse5")]
        public string Adresse5              { get; set; }

        /// <summary>
        /// Date de naissance du bénéficiaire au format AAAAMMJJ
        /// </summary>
        [MaxLength(12)]
        [CaldelixConversion("DateNaiss")]
        public string DateNaissanceSV       { get; set; }

        /// <summary>
        /// Rang du bénéficiaire dans la fratrie
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("Rang")]
        public string RangGemelaire         { get; set; }

        /// <summary>
        /// Qualité du bénéficiaire (01, 02 … 99)
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("Qualite")]
        public string CodeQualite           { get; set; }

        /// <summary>
        /// Indique la nature des droits pour le bénéficiaire. Les valeurs possibles sont 1 pour le bénéficiaire des soins (selon prestation) ou il n’a pas droit  2 pour le bénéficiaire des soins (selon prestations) il a droit et enfin pour le bénéficiaire n’est plus connu à l’organisme. Dans ce dernier cas, il faut procéder au rejet du paiement.
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("DroitOuvert")]
        public string DroitOuvert           { get; set; }

        /// <summary>
        /// Code d’affection longue durée qui ouvre des droits spécifiques (0 à 9)
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("CodeALD")]
        public string CodeALD               { get; set; }

        /// <summary>
        /// (PAYS) Permet de définir un code géographique à 4 chiffres fonction du numéro d'immatriculation (870 pour France Métropolitaine => "3 ou 40" + "870"), Code à modifier dans l'interface utilisateur
        /// </summary>
        [MaxLength(4)]
        [CaldelixConversion("CodeSituation")]
        public string CodeSituation         { get; set; }

        /// <summary>
        /// Flags sur des réponses, voir structure
        /// </summary>
        [CaldelixConversion("FlagsBeneficiaire")]
        public ushort FlagsBeneficiaire     { get; set; }

        /// <summary>
        /// Les justificatifs de carte de débadage
        /// </summary>
        [CaldelixConversion("Justif")]
        public CaldelixNetModel.EntitiesV3.JustificatifV3 JustificatifDroits          { get; set; }

        /// <summary>
        /// Numéro de sécurité social du bénéficiaire (numéro national identifiant)
        /// </summary>
        [MaxLength(20)]
        [CaldelixConversion("numSS")]
        public string NumeroSS              { get; set; }
    }

}
