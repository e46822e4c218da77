using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    ///     Le paramétrage des actes d'une famille
    /// </summary>
    public class ActeParamV3
    {
        /// <summary>
        ///     Code de l'acte paramétré (en fonction du groupe de la famille)
        /// </summary>
        /// <value>Longueur maximale : 6</value>
        [MaxLength(6)]
        [CaldelixConversion("code")]
        public string CodeActeParam { get; set; }

        /// <summary>
        ///     Code Famille
        /// </summary>
        /// <value>Longueur maximiale : 2</value>
        [MaxLength(2)]
        [CaldelixConversion("Fam")]
        public string CodeFamille { get; set; }

        /// <summary>
        ///     Le numéro de cabinet propriétaire 
        /// </summary>
        [CaldelixConversion("cabinet")]
        public ushort NumeroCabinet { get; set; }

        /// <summary>
        ///     Le nom de l'acte paramétré (quel formalisme ?)
        /// </summary>
        /// <value>Longueur maximale : 20</value>
        [MaxLength(20)]
        [CaldelixConversion("libel")]
        public string NomActeParam { get; set; }

        /// <summary>
        ///     Clé de recherche SS
        /// </summary>
        /// <value>Longueur maximale : 5</value>
        [MaxLength(5)]
        [CaldelixConversion("cdSS")] 
        public string CodeSecu { get; set; }

        /// <summary>
        /// Coefficient pour un adulte
        /// </summary>
        [CaldelixConversion("coefA", CaldelixTypeV3 = "JCOEF")]
        public decimal CoeffAdulte { get; set; }

        /// <summary>
        ///     Le coefficient pour un enfant
        /// </summary>
        [CaldelixConversion("coefE", CaldelixTypeV3 = "JCOEF")]
        public decimal CoeffEnfant { get; set; }

        /// <summary>
        ///     Impression de cet acte sur la feuille de soin
        /// </summary>
        [CaldelixConversion("fSS")]
        public bool IsPrintFeuilleSoin { get; set; }

        /// <summary>
        ///     Impression de cet acte sur la feuille prothétique
        /// </summary>
        [CaldelixConversion("fProt")]
        public bool IsPrintFeuilleProthese { get; set; }

        /// <summary>
        ///     Impression de cet acte sur la feuille stomatologie
        /// </summary>
        [CaldelixConversion("fStom")]
        public bool IsPrintFeuilleStomato { get; set; }

        /// <summary>
        ///     Le montant par défaut pour un adulte
        /// </summary>
        [CaldelixConversion("mntA", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulte { get; set; }


        /// <summary>
        ///     Le montant par défaut pour un enfant
        /// </summary>
        [CaldelixConversion("mntE", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfant { get; set; }

        /// <summary>
        ///     La clé de dépassement
        /// </summary>
        /// <value>Longueur maximale : 5</value>
        [MaxLength(5)]
        [CaldelixConversion("depA")]
        public string DepassementAdulte { get; set; }

        /// <summary>
        ///     La clé de dépassement
        /// </summary>
        /// <value>Longueur maximale : 5</value>
        [MaxLength(5)] 
        [CaldelixConversion("depE")]
        public string DepassementEnfant { get; set; }

        /// <summary>
        ///     Impression du dépassement tarifaire
        /// </summary>
        [CaldelixConversion("impdep")]
        public bool IsPrintDepassemnt { get; set; }

        /// <summary>
        /// Le type de soin du paramétrage
        /// </summary>
        [CaldelixConversion("typSP")]
        public char TypeSoinActe { get; set; }

        /// <summary>
        ///     Indique si un acte est chronométré ou non
        /// </summary>
        [CaldelixConversion("chron")]
        public bool IsChronometre { get; set; }

        /// <summary>
        ///     Le numéro du logo de l'acte (0 si pas de logo)
        /// </summary>
        [CaldelixConversion("codeGr")]
        public ushort CodeGraphique { get; set; }

        /// <summary>
        ///     Flag d'effacement
        /// </summary>
        [CaldelixConversion("bcodeEff")]
        public byte FlagEffacement { get; set; }

        /// <summary>
        ///     Si racine Nbre de racine en fonction du nibble:
        /// <para> 0 -&gt; 3 racines normales </para>
        /// <para> 1 -&gt; 3 racines biologiques </para>
        /// <para> 2 -&gt; 3 racines chirurgicales </para>
        /// <para> 8 -&gt; 4 racines normales </para>
        /// <para> 9 -&gt; 4 racines biologiques </para>
        /// <para> 10-&gt; 4 racines chirurgicales </para>
        /// </summary>
        [CaldelixConversion("Flags")]
        public ushort FlagsFaceCouronneRacine { get; set; }

        /// <summary>
        /// la Couleur de l'acte 
        /// </summary>
        [CaldelixConversion("Color")]
        public uint CouleurActe { get; set; }

        /// <summary>
        /// Indique si l'acte et signifiant à afficher dans schéma dentaire par défaut
        /// </summary>
        [CaldelixConversion("afCod")]
        public bool IsDisplaySchemaActuel { get; set; }

        /// <summary>
        /// Depassement associé à l'acteClass supplement
        /// </summary>
        [CaldelixConversion("depasCMU")]
        public DepassementCMUV3 DepassementCMU { get; set; }
        
        /// <summary>
        /// Le nombre de dents concernées par l'acte
        /// </summary>
        [CaldelixConversion("nbdents")]
        public byte NombreDents { get; set; }

        /// <summary>
        /// Le croisement de numéro de dent concerné par l'acte
        /// </summary>
        [CaldelixConversion("numdent")]
        public byte NumeroDent { get; set; }

        /// <summary>
        /// Le nombre de flag d'observations associées au acte
        /// </summary>
        [CaldelixConversion("ObsFlags")]
        public byte FlagsObservation { get; set; }

        /// <summary>
        /// Le libelle du remmplacant du numero de dent associe a l'acte
        /// </summary>
        /// <value>Longueur maximale : 2</value>
        [MaxLength(2)]
        [CaldelixConversion("lbldent")]
        public string LibelleRemplacantNumeroDent { get; set; }


        /// <summary>
        /// Durée moyenne de l'acte
        /// </summary>
        [CaldelixConversion("duree")]
        public uint Duree { get; set; }

        /// <summary>
        /// Type de sélecteur de Radio associé à l'acte
        /// </summary>
        [CaldelixConversion("TypeZ")]
        public byte TypeRadioZ { get; set; }

        /// <summary>
        /// Position utilisée dans schéma dentaire pour la lier à une numéro de dent ou libellé spécifique
        /// </summary>
        [CaldelixConversion("position")]
        public ushort Position { get; set; }

        /// <summary>
        /// Indique si le tarif est  en devise
        /// </summary>
        [CaldelixConversion("IsEuro")]
        public bool IsEuro { get; set; }

        /// <summary>
        /// Indique si l'acte est traçable
        /// </summary>
        [CaldelixConversion("IsTrace")]
        public bool IsTracabilite { get; set; }

        /// <summary>
        /// Indexe le code radio soumis à transposition
        /// </summary>
        [CaldelixConversion("numCodeTranspo")]
        public ushort IndexCodeTranspo { get; set; }

        /// <summary>
        /// Flags de la ccam liées aux cotations de leurs actes
        /// </summary>
        [CaldelixConversion("bFlagCCAM")]
        public ushort FlagsCCAM { get; set; }
    }
}
