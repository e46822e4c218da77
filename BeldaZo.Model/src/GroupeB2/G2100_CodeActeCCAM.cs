namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B2100 en ClasseCCAM
    /// </summary>
    public class G2100_CodeActeCCAM : GroupeActeBase
    {

        /// <summary>
        /// COD_ACTE
        /// Code acte CCAM, 7 caractères alphanumériques majuscules.
        /// Code acte non connu dans ce cas le traitement est bloqué et retourner une erreur.
        /// </summary>
        [DataInGroupSV(1)]
        public string CodeCCAM { get; set; }

        /// <summary>
        /// Extension documentaire
        ///  Code extension document, une lettre alphabétique majuscule pour les actes microchirurgicaux, une lettre alphabétique majuscule
        ///  ou le code dent dont il faut récupérer les données de lésions pour les actes dentaires, espace pour les autres actes.
        /// </summary>
        [DataInGroupSV(2)]
        public string CodeExtensionDoc { get; set; }

        /// <summary>
        /// Activité.
        /// Code activité numérique  positionné à 1, 2, 3, 4  ou 0 si pas d’activité associé.
        /// Le premier chiffre indique l'activité (1 : chirurgie ou technique, 2 : anesthésie, 3 : imagerie, 4 : phase de soins technique quotidiens, 0 : rien), suivi du numéro de phase pour exécuter un acte CCAM.
        /// </summary>
        [DataInGroupSV(3)]
        public string CodeActivite { get; set; }

        /// <summary>
        /// Phase.
        /// Code phase numérique  positionné à 1, 2, 3, 4  ou 0 si pas d’activité associé
        /// </summary>
        [DataInGroupSV(4)]
        public string CodePhaseTraitement { get; set; }

        /// <summary>
        /// Modificateur 1 CCAM.
        /// </summary>
        [DataInGroupSV(5)]
        public string Codemodificateur1 { get; set; }
        /// <summary>
        /// Modificateur 2 CCAM.
        /// </summary>
        [DataInGroupSV(6)]
        public string Codemodificateur2 { get; set; }
        /// <summary>
        /// Modificateur 3 CCAM.
        /// </summary>
        [DataInGroupSV(7)]
        public string Codemodificateur3 { get; set; }
        /// <summary>
        /// Modificateur 4 CCAM.
        /// </summary>
        [DataInGroupSV(8)]
        public string Codemodificateur4 { get; set; }

        /// <summary>
        /// Position 9, between the fourth modifier and the exceptional reimbursement code.
        /// </summary>
        [DataInGroupSV(9)]
        public string CodeAssociation { get; set; }

        /// <summary>
        /// Position 10 of the group; positions must stay contiguous with the fields around them.
        /// </summary>
        [DataInGroupSV(10)]
        public string CodeRembExceptionnel { get; set; }
        /// <summary>
        /// Position 11 of the group, just before the complementary dental data at position 12.
        /// </summary>
        [DataInGroupSV(11)]
        public string SupplementCharge { get; set; }
       
       
        /// <summary>
        /// Dans l'export ce code n'est pas activable par défaut.
        /// Les codes CCAM Dentaires doivent toujours êre envoyé comme tel.
        /// C8   Actes avec codification dentaire 
        /// Les 3 codes dent permettaient au LFD de faire une verification des lésions
        /// </summary>        
        [DataInGroupSV(12)]
        public string DonneesCCAMComplementaires { get; set; }

    }
}
