using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Insured person's health-fund codes, stored as fixed-width strings.
    /// </summary>
    public class AssureV3
    {
        /// <summary>
        /// Le type d'identification du fichier (1 = nir sous le format 000000000000[12][AB] | 2 = nir sous le format 000000000000 | 9 = nnir sous le format libre)
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("TypeIdent")]
        public string TypeIdent             { get; set; }

        /// <summary>
        /// Code regime de gestion détaillée régime (LS)
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("GrRegime")]
        public string CodeRegime            { get; set; }

        /// <summary>
        /// Code de la caisse de gestion du dosssier (CCAM)
        /// </summary>
        [MaxLength(3)]
        [CaldelixConversion("Caisse")]
        public string CodeCaisse            { get; set; }

        /// <summary>
        /// Code ou nom du centre de gestion du dossier (LJFG)
        /// </summary>
        [MaxLength(4)]
        [CaldelixConversion("Centre")]
        public string CodeCentre            { get; set; }

        /// <summary>
        /// Il s'agit du type de gestion des droits. Il n'existe que 2 valeurs possibles, 1  pour gestion automatique (par défaut) et 2 pour gestion manuelle
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("CodeGest")]
        public string CodeGestion           { get; set; }

        /// <summary>
        /// Code Sesam sans la carte vitale
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("CodeSesamSansVitale")]
        public string CodeSesamSansVitale   { get; set; }

        /// <summary>
        /// Lecture correcte de la carte vitale avec le PYX
        /// </summary>
        [CaldelixConversion("isPyx")]
        public bool IsPyxVital              { get; set; }
    }
}
