using System;
using System.Collections.Generic;

namespace PeltaTro.Agreement
{
    /// <summary>
    /// 
    /// Les grilles conventionnées 2018
    /// 
    /// </summary>
    public class Agreement2018
    {
        /// <summary>
        /// Identifiant de la grille conventionnée (pointant sur l'équivalent du CCAM)
        /// </summary>
        public Guid Agreement2018Id { get; set; }
        /// <summary>
        /// Description de la grille
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Date de début de validité de la grille
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Etapes de la grille (stages, paliers,...)
        /// </summary>
        public List<Agreement2018Stage> Stages { get; set; }
    }

    /// <summary>
    /// 
    /// Un code de ReSTO/SESAM dans le contexte des grilles conventionnées
    /// 
    /// </summary>
    public class Agreement2018Code : PeltaTro.EntitiesV3.ActeParamV3
    {
        /// <summary>
        /// Identifiant du code servant notamment en jointure avec le référentiel
        /// </summary>
        public int CodeId { get; set; }
        /// <summary>
        /// Identifiant de l'stape à laquelle appartient le code
        /// </summary>
        public int StageId { get; set; }
        /// <summary>
        /// Etape auquel appartient ce code
        /// </summary>
        public Agreement2018Stage Stage { get; set; }
        /// <summary>
        /// 1 code peut avoir des critères différents suivant la gamme choisi
        /// </summary>
        public List<Agreement2018ScaleStep> Scales { get; set; }
        /// <summary>
        /// Reads and writes the CCAM code stored on DepassementCMU, so the two can never disagree.
        /// </summary>
        public string CcamCode
        {
            get
            {
                // With no DepassementCMU the code reads as an empty string rather than null, so
                // callers can compare it without a null check.
                return DepassementCMU?.CodeCCAM ?? "";
            }
            set
            {
                // Setting a code on an act that has no DepassementCMU creates a blank one first.
                // Any assignment, even null, therefore leaves DepassementCMU non-null.
                if (DepassementCMU == null)
                {
                    DepassementCMU = new EntitiesV3.DepassementCMUV3();
                }
                DepassementCMU.CodeCCAM = value;
            }
        }
        /// <summary>
        /// Code libre propre à un produit 
        /// Idée d'usage : pour faire des recherches et renseigner un bon de commande
        /// </summary>
        public string CyvelixCode { get; set; }
        /// <summary>
        /// Prix officiel BDM
        /// </summary>
        public int Price { get; set; }
        /// <summary>
        /// Indique si le prix peut être modifé par le praticien.
        /// De rigueur si le produit relève des tarifs du SSAM (géré par Cyvelix)
        /// </summary>
        public bool PriceEditable { get; set; }
        /// <summary>
        /// Nouvelle description variable utilisée dans l'espace carrière.
        /// Par défaut, le libellé du code 
        /// (tronqué à 20 caractères, de bonnes raisons méthodologiques et fonctionnels)
        /// mais qui désormais, sera personnalisable...
        /// 
        /// Noter que cette variable n'a pas pour vocation d'être alimenté depuis bddm mais depuis 
        /// Un paquetage léger issu de bddm
        /// </summary>
        public string Description_20charmax { get; set; }

        /// <summary>
        /// CCAM code that this code removes; compare with Agreement2018RemovedItem, which carries
        /// the same code plus a description.
        /// </summary>
        public string CcamCodeToRemove { get; set; }

        /// <summary>
        /// La famille+ 
        /// </summary>
        public EntitiesV3.ActeFamilleV3 Famille { get; set; }


        /// <summary>
        /// Parameterless constructor used for deserialisation and object initialisers; the
        /// DepassementCMU, Scales and Stage members stay null.
        /// </summary>
        public Agreement2018Code() { }

        /// <summary>
        /// A partir de l'acte existant, il faut proposer un code associé pour celui du référentiel
        /// </summary>
        /// <param name="acteV3"></param>
        public Agreement2018Code(PeltaTro.EntitiesV3.ActeParamV3 acteV3)
        {
            // Copies every ActeParamV3 field one by one. A field added to ActeParamV3 has to be
            // added here and in ToActeParamV3, or it is silently lost in the round trip.
            CodeActeParam = acteV3.CodeActeParam;
            CodeFamille = acteV3.CodeFamille;
            NumeroCabinet = acteV3.NumeroCabinet;
            NomActeParam = acteV3.NomActeParam;
            CodeSecu = acteV3.CodeSecu;
            CoeffAdulte = acteV3.CoeffAdulte;
            CoeffEnfant = acteV3.CoeffEnfant;
            IsPrintFeuilleSoin = acteV3.IsPrintFeuilleSoin;
            IsPrintFeuilleProthese = acteV3.IsPrintFeuilleProthese;
            IsPrintFeuilleStomato = acteV3.IsPrintFeuilleStomato;
            MontantAdulte = acteV3.MontantAdulte;
            MontantEnfant = acteV3.MontantEnfant;
            DepassementAdulte = acteV3.DepassementAdulte;
            DepassementEnfant = acteV3.DepassementEnfant;
            IsPrintDepassemnt = acteV3.IsPrintDepassemnt;
            TypeSoinActe = acteV3.TypeSoinActe;
            IsChronometre = acteV3.IsChronometre;
            CodeGraphique = acteV3.CodeGraphique;
            FlagEffacement = acteV3.FlagEffacement;
            FlagsFaceCouronneRacine = acteV3.FlagsFaceCouronneRacine;
            CouleurActe = acteV3.CouleurActe;
            IsDisplaySchemaActuel = acteV3.IsDisplaySchemaActuel;
            // DepassementCMU is rebuilt field by field instead of sharing the source instance, so
            // editing the code later (for example through CcamCode) does not change the source
            // act. A null source stays null.
            if (acteV3.DepassementCMU != null)
            {
                DepassementCMU = new EntitiesV3.DepassementCMUV3
                {
                    SignatureCMUInfo = acteV3.DepassementCMU.SignatureCMUInfo,
                    MontantAdulteCMU = acteV3.DepassementCMU.MontantAdulteCMU,
                    MontantEnfantCMU = acteV3.DepassementCMU.MontantEnfantCMU,
                    NatureActe = acteV3.DepassementCMU.NatureActe,
                    SignatureMNT2002 = acteV3.DepassementCMU.SignatureMNT2002,
                    MontantAdulteCMU2002 = acteV3.DepassementCMU.MontantAdulteCMU2002,
                    MontantEnfantCMU2002 = acteV3.DepassementCMU.MontantEnfantCMU2002,
                    MontantAdulteCMUEuro = acteV3.DepassementCMU.MontantAdulteCMUEuro,
                    MontantEnfantrCMUEuro = acteV3.DepassementCMU.MontantEnfantrCMUEuro,
                    SignatureMNT2003 = acteV3.DepassementCMU.SignatureMNT2003,
                    LibelleSoinHorsCMU = acteV3.DepassementCMU.LibelleSoinHorsCMU,
                    LibeleSoinCMU = acteV3.DepassementCMU.LibeleSoinCMU,
                    SignatureCCAM = acteV3.DepassementCMU.SignatureCCAM,
                    CodeCCAM = acteV3.DepassementCMU.CodeCCAM,
                    CodeModification = acteV3.DepassementCMU.CodeModification,
                    DateEffet = acteV3.DepassementCMU.DateEffet,
                    MontantActeCCAM = acteV3.DepassementCMU.MontantActeCCAM,
                    SignaturePROP_THERAP = acteV3.DepassementCMU.SignaturePROP_THERAP,
                    CodeTypeElement = acteV3.DepassementCMU.CodeTypeElement,
                    TypeElement2Devis = acteV3.DepassementCMU.TypeElement2Devis,
                    ListeNumeroMateriau = acteV3.DepassementCMU.ListeNumeroMateriau,
                    IsNumeroMateriauSurDevis = acteV3.DepassementCMU.IsNumeroMateriauSurDevis,
                    CauseDepassementAdulteCMU = acteV3.DepassementCMU.CauseDepassementAdulteCMU,
                    CauseDepassementEnfantCMU = acteV3.DepassementCMU.CauseDepassementEnfantCMU
                };
            }
            // The copy continues after DepassementCMU; the order of assignments has no effect
            // because each field is independent.
            NombreDents = acteV3.NombreDents;
            NumeroDent = acteV3.NumeroDent;
            FlagsObservation = acteV3.FlagsObservation;
            LibelleRemplacantNumeroDent = acteV3.LibelleRemplacantNumeroDent;
            Duree = acteV3.Duree;
            TypeRadioZ = acteV3.TypeRadioZ;
            Position = acteV3.Position;
            IsEuro = acteV3.IsEuro;
            IsTracabilite = acteV3.IsTracabilite;
            IndexCodeTranspo = acteV3.IndexCodeTranspo;
            FlagsCCAM = acteV3.FlagsCCAM;
        }

        /// <summary>
        /// On veut créer un ACTE_PARAM -nécessaire à l'envoi des SMS- à partir d'un code ReSTO
        /// </summary>
        /// <returns></returns>
        public EntitiesV3.ActeParamV3 ToActeParamV3()
        {


            // Stays null when this code has no DepassementCMU, so the produced act mirrors the
            // null rather than getting an empty block.
            EntitiesV3.DepassementCMUV3 depassementCMUV3 = null;

            if (DepassementCMU != null)
            {
                // Fresh copy, so the returned act and this code never share one DepassementCMU
                // instance.
                depassementCMUV3 = new EntitiesV3.DepassementCMUV3()
                {
                    SignatureCMUInfo = DepassementCMU.SignatureCMUInfo,
                    MontantAdulteCMU = DepassementCMU.MontantAdulteCMU,
                    MontantEnfantCMU = DepassementCMU.MontantEnfantCMU,
                    NatureActe = DepassementCMU.NatureActe,
                    SignatureMNT2002 = DepassementCMU.SignatureMNT2002,
                    MontantAdulteCMU2002 = DepassementCMU.MontantAdulteCMU2002,
                    MontantEnfantCMU2002 = DepassementCMU.MontantEnfantCMU2002,
                    MontantAdulteCMUEuro = DepassementCMU.MontantAdulteCMUEuro,
                    MontantEnfantrCMUEuro = DepassementCMU.MontantEnfantrCMUEuro,
                    SignatureMNT2003 = DepassementCMU.SignatureMNT2003,
                    LibelleSoinHorsCMU = DepassementCMU.LibelleSoinHorsCMU,
                    LibeleSoinCMU = DepassementCMU.LibeleSoinCMU,
                    SignatureCCAM = DepassementCMU.SignatureCCAM,
                    CodeCCAM = DepassementCMU.CodeCCAM,
                    CodeModification = DepassementCMU.CodeModification,
                    DateEffet = DepassementCMU.DateEffet,
                    MontantActeCCAM = DepassementCMU.MontantActeCCAM,
                    SignaturePROP_THERAP = DepassementCMU.SignaturePROP_THERAP,
                    CodeTypeElement = DepassementCMU.CodeTypeElement,
                    TypeElement2Devis = DepassementCMU.TypeElement2Devis,
                    ListeNumeroMateriau = DepassementCMU.ListeNumeroMateriau,
                    IsNumeroMateriauSurDevis = DepassementCMU.IsNumeroMateriauSurDevis,
                    CauseDepassementAdulteCMU = DepassementCMU.CauseDepassementAdulteCMU,
                    CauseDepassementEnfantCMU = DepassementCMU.CauseDepassementEnfantCMU
                };
            }



            // Builds a plain ActeParamV3 from the inherited fields only; code-specific members
            // such as Price, StageId, Scales and Famille are dropped.
            return new EntitiesV3.ActeParamV3()
            {
                CodeActeParam = CodeActeParam,
                CodeFamille = CodeFamille,
                NumeroCabinet = NumeroCabinet,
                NomActeParam = NomActeParam,
                CodeSecu = CodeSecu,
                CoeffAdulte = CoeffAdulte,
                CoeffEnfant = CoeffEnfant,
                IsPrintFeuilleSoin = IsPrintFeuilleSoin,
                IsPrintFeuilleProthese = IsPrintFeuilleProthese,
                IsPrintFeuilleStomato = IsPrintFeuilleStomato,
                MontantAdulte = MontantAdulte,
                MontantEnfant = MontantEnfant,
                DepassementAdulte = DepassementAdulte,
                DepassementEnfant = DepassementEnfant,
                IsPrintDepassemnt = IsPrintDepassemnt,
                TypeSoinActe = TypeSoinActe,
                IsChronometre = IsChronometre,
                CodeGraphique = CodeGraphique,
                FlagEffacement = FlagEffacement,
                FlagsFaceCouronneRacine = FlagsFaceCouronneRacine,
                CouleurActe = CouleurActe,
                IsDisplaySchemaActuel = IsDisplaySchemaActuel,
                DepassementCMU = depassementCMUV3,
                NombreDents = NombreDents,
                NumeroDent = NumeroDent,
                FlagsObservation = FlagsObservation,
                LibelleRemplacantNumeroDent = LibelleRemplacantNumeroDent,
                Duree = Duree,
                TypeRadioZ = TypeRadioZ,
                Position = Position,
                IsEuro = IsEuro,
                IsTracabilite = IsTracabilite,
                IndexCodeTranspo = IndexCodeTranspo,
                FlagsCCAM = FlagsCCAM
            };
        }
    }

    /// <summary>
    /// 
    /// le conteneur global de OTE
    /// 
    /// </summary>
    public class Agreement2018DataContext
    {
        /// <summary>
        /// Flat lists of stages, scales and codes returned together; links between them go through
        /// their ids.
        /// </summary>
        public List<Agreement2018Stage> Stages { get; set; }
        public List<Agreement2018Scale> Scales { get; set; }
        public List<Agreement2018Code> Codes { get; set; }

    }


    /// <summary>
    /// 
    /// Suivi de l'avancement du processus d'un patricien dans les grilles conventionnées
    /// 
    /// </summary>
    public class Agreement2018Progression
    {
        /// <summary>
        /// Position+ dans la liste des praticiens
        /// 
        /// Information primordiale pour permettre la position dans le carousel côté client
        /// </summary>
        public int PractitionerPosition { get; set; }
        /// <summary>
        /// Date où la démarche se termine
        /// </summary>
        public DateTime? ProcessCompletedAt_locale { get; set; }
        /// <summary>
        /// Etape actuelle
        /// </summary>
        public int CurrentProgressionStep { get; set; }
        /// <summary>
        /// Date où le client a montré un signe d'intérêt pour le produit...
        /// 
        /// Analyse à moyen terme
        /// </summary>
        public DateTime? LastAccessAt_locale { get; set; }
        /// <summary>
        /// Règle d'identifiant unique AgreementId
        /// </summary>
        public Guid AgreementId { get; set; }
        /// <summary>
        /// Navigation to the agreement identified by AgreementId.
        /// </summary>
        public Agreement2018 Agreement { get; set; }
    }


    /// <summary>
    /// 
    /// Les étapes dans une grille conventionnée
    /// </summary>
    public class Agreement2018Stage
    {
        /// <summary>
        /// Graphs is created empty, but Services is not initialised and stays null until it is
        /// assigned.
        /// </summary>
        public Agreement2018Stage()
        {
            // Always non-null on a freshly built stage, so callers can add graphs without a null
            // check.
            Graphs = new List<Agreement2018Graph>();
        }
        /// <summary>
        /// Identifiant de l'étape
        /// </summary>
        public int StageId { get; set; }
        /// <summary>
        /// Nom de l'étape
        /// </summary>
        public string StageName { get; set; }
        /// <summary>
        /// Lien avec la grille supérieure
        /// </summary>
        public Guid AgreementId { get; set; }
        /// <summary>
        /// Navigation to the parent agreement; it must match AgreementId.
        /// </summary>
        public Agreement2018 Agreement { get; set; }
        /// <summary>
        /// Les graphes dans l'étape (rarement plus d'un mais quelques cas qui justifie l'architecture poussée
        /// ces cas se rencontrent dans des grilles tochées par des prothèses mobiles de toutes sortes...
        /// </summary>
        public List<Agreement2018Graph> Graphs { get; set; }
        /// <summary>
        /// Les codes étapes actifs à l'étape. Les codes étapes comblent les manques des graphes
        /// 
        /// Notons qu'il n'y a rien de compulsoire à ce que le graphe soit renseigné. Les graphes + propres
        /// à chaque gamme sont une investigation supplémentaire...Elles ne suivent plus les mêmes critères de tri/filtre...
        /// 
        /// Elles débutent par la graisse (les actes incontournables d'une gamme)...Elles sont autrement plus concises... On 
        /// n'exploite qu'à minima le mass data codes... Elles utilisent aussi les actes déclarées dans les mass datas :
        /// De ce fait, l'équipe technique doit s'assurer que les actes conventionnées soient déclarés dans le CCAM
        /// 
        /// L'aspect est terminologique achevé...
        /// </summary>
        public List<Agreement2018Code> Services { get; set; }
        /// <summary>
        /// 
        /// On ne veut pas proposer les codes retirés dans les étapes ultérieures
        /// </summary>
        public List<Agreement2018RemovedItem> RemovedItems { get; set; } = new List<Agreement2018RemovedItem>();

    }

    /// <summary>
    /// 
    /// Les graphes dans les étapes
    /// 
    /// </summary>
    public class Agreement2018Graph
    {
        /// <summary>
        /// Identifiant du graphe
        /// </summary>
        public int GraphId { get; set; }
        /// <summary>
        /// Titre du graphe
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// L'ordre du graphe -sur le plan général, horizontal-
        /// </summary>
        public Agreement2018Scale OrderBy { get; set; }
        /// <summary>
        /// L'ordre du graphe -sur le plan spécifique, vertical-
        /// </summary>
        public Agreement2018Scale ThenOrderBy { get; set; }
    }

    /// <summary>
    /// 
    /// Les gammes...chaque graphe peut avoir plusieurs versions...
    /// </summary>
    public class Agreement2018Scale
    {
        /// <summary>
        /// Referenced by Agreement2018ScaleStep.ScaleId.
        /// </summary>
        public int ScaleId { get; set; }
        public string ScaleName { get; set; }
        /// <summary>
        /// Starts empty, never null, unless it is explicitly set to null.
        /// </summary>
        public List<Agreement2018ScaleStep> Steps { get; set; } = new List<Agreement2018ScaleStep>();
    }

    /// <summary>
    /// 
    /// Les étapes dans les gammes
    /// </summary>
    public class Agreement2018ScaleStep
    {
        /// <summary>
        /// Referenced by Agreement2018Code.Scales.
        /// </summary>
        public int ScaleStepId { get; set; }
        /// <summary>
        /// Le titre de l'étape : Souvent cela vient du Mass Data CDC mais il est aussi possible de forcer
        /// les écritures : on pense à "les femmes", "les hommes", "les enfants", " le maxillaire", "dent incisive"
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Identifiant de la gamme
        /// </summary>
        public int ScaleId { get; set; }
        /// <summary>
        /// Navigation to the parent scale; it must match ScaleId.
        /// </summary>
        public Agreement2018Scale Scale { get; set; }

        /// <summary>
        /// Backing field starts as an empty list. The setter accepts null, so RemovedItems can
        /// still become null after assignment.
        /// </summary>
        List<Agreement2018RemovedItem> _removedItems = new List<Agreement2018RemovedItem>();
        /// <summary>
        /// Les descriptions des opérations de retrait : souvent les préparations comme la restauration
        /// de lombée vestibulaire/palatine/linguale + coiffe... restaurations spécifiques dont les actes 
        /// n'ont pas encore été déclarées dans les Mass Datas, voire de compséter un peu la "zone grise" 
        /// de la SESAM...
        /// </summary>
        public List<Agreement2018RemovedItem> RemovedItems { get { return _removedItems; } set { _removedItems = value; } }
    }

    /// <summary>
    /// La notion de retrait...
    /// </summary>
    public class Agreement2018RemovedItem
    {
        /// <summary>
        /// Le code CCAM...
        /// </summary>
        public string CcamCode { get; set; }
        /// <summary>
        /// La description exprimée dans le code ReSTO/SESAM
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// 
    /// ##MWS-35874 v20
    /// 
    /// La glissade des codes gens
    /// 
    /// </summary>
    public class Agreement2018FormerCode
    {
        /// <summary>
        /// A CCAM code that is no longer valid, paired with the codes that may replace it.
        /// </summary>
        public string NoMoreValidCcamCode { get; set; }
        /// <summary>
        /// Replacement candidates; may be null, because no default list is created.
        /// </summary>
        public List<string> Alternatives { get; set; }
    }

    
}
