/*
 * Builds fixed tables of code/label pairs once, in the static constructor, and answers lookups on
 * them. Thirteen of the lists are also copied into a private dictionary keyed by their element
 * type, which GetLibelle and GetEntity search using the type argument and an exact code string.
 * The CCAM command list is kept out of that dictionary and is searched by enum value through
 * GetCommandCcam. The runtime runs the static constructor before any member is first used, so
 * callers need no setup call. Inside the constructor, though, every list must be filled before the
 * dictionary is built from it. Lookups that find nothing return null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PeltaTro.EntitySV;
using PeltaTro.GroupeB2;

namespace BeldaZo.Manager
{
    /// <summary>
    /// Static holder of the reference tables. Other code in the assembly can replace a list through
    /// its internal setter, but the dictionary used by the generic lookups keeps the list objects
    /// it was built with in the static constructor. A replaced list is therefore seen by readers of
    /// the property but not by GetLibelle or GetEntity.
    /// </summary>
    public static class ParamSVRepository
    {
        /// <summary>
        /// Maps each entry type, such as typeof(NatureAssuranceSV), to a list of its entries viewed
        /// as ICodeLibelle. Each value is a separate List built by ToList from the matching
        /// property. It holds the same entry objects, but items later added to or removed from the
        /// property list do not appear here. Lookups key on the exact type, so a subclass of a
        /// registered type finds no entry.
        /// </summary>
        private static Dictionary<Type, List<ICodeLibelle>> dicoListeRepository;

        #region je déclare toutes mes propriétés
        /// <summary>
        /// Each of these lists is filled once, in the static constructor. Codes are compared as
        /// exact, case-sensitive strings by the lookup methods, so the spelling here, including
        /// leading zeros and spaces, is the key callers must pass.
        /// </summary>
        public static List<TypeEmetteurDestinataireSV> EmetteurDestinataires { get; internal set; }
        public static List<NatureAssuranceSV> NatureAssurances { get; internal set; }
        public static List<ComplementaireActeSV> CodeComplementaireActes { get; internal set; }
        public static List<QualificatifDepenseSV> QualificatifDepenses { get; internal set; }
        public static List<NatureOpeRecuperationSV> NatureOpeRecuperations { get; internal set; }
        public static List<NatureOppositionDetteSV> NatureOppositionDettes { get; internal set; }
        public static List<TypeRetourRspSV> TypeRetourRSPs { get; internal set; }
        public static List<TypeFactureRspSV> TypeFactureRSPs { get; internal set; }
        /// <summary>
        /// Two of the lists, this one and TraitementPartAMCs, use a single space as a real code.
        /// Callers must pass " " and not an empty or trimmed string to reach that entry.
        /// </summary>
        public static List<StatutPartAMOSV> StatutParAMOs { get; internal set; }
        public static List<TraitementParAMCSV> TraitementPartAMCs { get; internal set; }
        public static List<TypePeriodiciteSV> TypePeriodicites { get; internal set; }
        public static List<NiveauRejetSV> NiveauRejets { get; internal set; }
        public static List<ServiceAMOSV> ServiceAMOs { get; internal set; }

        /// <summary>
        /// Not registered in the dictionary, so the generic lookups do not search it. Its entries
        /// are reached directly or by enum value through GetCommandCcam.
        /// </summary>
        public static List<CommandCcamSV> CommandCcams { get; internal set; }

        #endregion

        /// <summary>
        /// The CLR runs this once per application domain, before the first access to any static
        /// member, and it is thread-safe. If it threw, every later use of the class would raise
        /// TypeInitializationException. The order inside matters: the dictionary near the end calls
        /// ToList on the property lists, so each must already be assigned or that call throws.
        /// </summary>
        static ParamSVRepository()
        {
            #region mettre ici toutes mes valeurs
            // Codes are two letters and unique within this list, but labels repeat (CS and OC both
            // give "AMC"). A label therefore cannot be used to find its code unambiguously.
            EmetteurDestinataires = new List<TypeEmetteurDestinataireSV>()
            {
                new TypeEmetteurDestinataireSV() { Code="AN", Libelle="Assemblée Nationale" },
                new TypeEmetteurDestinataireSV() { Code="BF", Libelle="Banques de France" },
                new TypeEmetteurDestinataireSV() { Code="CC", Libelle="Caisse des Cultes" },
                new TypeEmetteurDestinataireSV() { Code="CE", Libelle="CRPCEN" },
                new TypeEmetteurDestinataireSV() { Code="CF", Libelle="SNCF" },
                new TypeEmetteurDestinataireSV() { Code="CI", Libelle="CI" },
                new TypeEmetteurDestinataireSV() { Code="CM", Libelle="CNMSS" },
                new TypeEmetteurDestinataireSV() { Code="CP", Libelle="CPAM" },
                new TypeEmetteurDestinataireSV() { Code="CR", Libelle="CRAM" },
                new TypeEmetteurDestinataireSV() { Code="CS", Libelle="AMC" },
                new TypeEmetteurDestinataireSV() { Code="CT", Libelle="Régime Général" },
                new TypeEmetteurDestinataireSV() { Code="EN", Libelle="ENIM" },
                new TypeEmetteurDestinataireSV() { Code="MA", Libelle="MSA" },
                new TypeEmetteurDestinataireSV() { Code="OC", Libelle="AMC" },
                new TypeEmetteurDestinataireSV() { Code="OT", Libelle="OCT" },
                new TypeEmetteurDestinataireSV() { Code="PB", Libelle="Port Autonome de Bordeaux"},
                new TypeEmetteurDestinataireSV() { Code="RM", Libelle="Mines" },
                new TypeEmetteurDestinataireSV() { Code="RP", Libelle="RATP" },
                new TypeEmetteurDestinataireSV() { Code="SE", Libelle="Senat" },
                new TypeEmetteurDestinataireSV() { Code="SI", Libelle="Autres Emetteurs" },
                new TypeEmetteurDestinataireSV() { Code="SM", Libelle="Section des Mutuelles Nationales" },
                new TypeEmetteurDestinataireSV() { Code="SR", Libelle="RSI" },
                new TypeEmetteurDestinataireSV() { Code="TE", Libelle="Etablissements" },
                new TypeEmetteurDestinataireSV() { Code="TP", Libelle="Autres Partenaires de Santé" }
            };

            // C6 and CN share the same label. GetLibelle returns "ENIM" for either code, and
            // GetEntity returns the distinct object for each.
            NatureAssurances = new List<NatureAssuranceSV>()
            {
                new NatureAssuranceSV(){ Code="AS", Libelle="Maladie" },
                new NatureAssuranceSV(){ Code="AT", Libelle="A.T." },
                new NatureAssuranceSV(){ Code="MA", Libelle="Maternité" },
                new NatureAssuranceSV(){ Code="SG", Libelle="CNMS : Soins médicaux gratuits" },
                new NatureAssuranceSV(){ Code="C6", Libelle="ENIM"},
                new NatureAssuranceSV(){ Code="CN", Libelle="ENIM"}
            };





            // Single-letter codes. A lookup with a lowercase letter, such as "n", finds nothing,
            // because the comparison is case-sensitive.
            CodeComplementaireActes = new List<ComplementaireActeSV>()
            {
                new ComplementaireActeSV() { Code="E", Libelle="Examen conjoint, expertise" },
                new ComplementaireActeSV() { Code="F", Libelle="Majoration de jour férié" },
                new ComplementaireActeSV() { Code="N", Libelle="Majoration de nuit" },
                new ComplementaireActeSV() { Code="P", Libelle="Présent" },
                new ComplementaireActeSV() { Code="S", Libelle="Sortie" },
                new ComplementaireActeSV() { Code="T", Libelle="Transfert" }


            };

            // Codes mix lengths: all are two letters except "S".
            // GetLibelle<QualificatifDepenseSV>("S") returns "Honoraires globalisés, suite", while
            // "S " with a trailing space returns null.
            QualificatifDepenses = new List<QualificatifDepenseSV>() 
            {
                new QualificatifDepenseSV() { Code="AT", Libelle="Tiers Payant AT" },
                new QualificatifDepenseSV() { Code="DD", Libelle="Dépassement non prescrit" },
                new QualificatifDepenseSV() { Code="DE", Libelle="Dépassement exigence" },
                new QualificatifDepenseSV() { Code="DF", Libelle="Dépassement fortune" },
                new QualificatifDepenseSV() { Code="DP", Libelle="Dépassement permanent" },
                new QualificatifDepenseSV() { Code="ED", Libelle="Entente directe" },
                new QualificatifDepenseSV() { Code="GR", Libelle="Gratuit" },
                new QualificatifDepenseSV() { Code="NR", Libelle="Non remboursable" },
                new QualificatifDepenseSV() { Code="S", Libelle="Honoraires globalisés, suite" },
                new QualificatifDepenseSV() { Code="TM", Libelle="Ticket modérateur seul" }

            };

            // Three-letter codes. "REL" also appears in NatureOppositionDettes with another label;
            // this causes no clash, because each list is looked up under its own type.
            NatureOpeRecuperations = new List<NatureOpeRecuperationSV>()
            {
                new NatureOpeRecuperationSV() { Code="ANT", Libelle="Annulation totale" },
                new NatureOpeRecuperationSV() { Code="CIN", Libelle="Constat initial" },
                new NatureOpeRecuperationSV() { Code="LOP", Libelle="Main levée d'opposition partielle" },
                new NatureOpeRecuperationSV() { Code="LOT", Libelle="Main levée d'opposition totale" },
                new NatureOpeRecuperationSV() { Code="NVP", Libelle="Admission en nom valeur partielle" },
                new NatureOpeRecuperationSV() { Code="NVT", Libelle="Admission en nom valeur totale" },
                new NatureOpeRecuperationSV() { Code="PAI", Libelle="Paiement" },
                new NatureOpeRecuperationSV() { Code="PPR", Libelle="Passage en profit" },
                new NatureOpeRecuperationSV() { Code="RAS", Libelle="Remboursement à l'assuré" },
                new NatureOpeRecuperationSV() { Code="RDP", Libelle="Remise de dette partielle" },
                new NatureOpeRecuperationSV() { Code="RDS", Libelle="Remise de dette < seuil" },
                new NatureOpeRecuperationSV() { Code="RDT", Libelle="Remise de dette totale" },
                new NatureOpeRecuperationSV() { Code="REL", Libelle="Rectif. d'un élément signalétique" },
                new NatureOpeRecuperationSV() { Code="RMO", Libelle="Rectification d'un montant" },
                new NatureOpeRecuperationSV() { Code="RPR", Libelle="Retenue sur prestation" }



            };

            // The entries are not in alphabetical order at the end ("PSQ" follows "VMI"). The
            // lookup scans the whole list, so position does not affect results.
            NatureOppositionDettes = new List<NatureOppositionDetteSV>()
            {
                new NatureOppositionDetteSV() { Code="ACC", Libelle="Acompte sur prestation" },
                new NatureOppositionDetteSV() { Code="AFF", Libelle="Affranchissement" },
                new NatureOppositionDetteSV() { Code="API", Libelle="Acompte caisse centralisation des paiements" },
                new NatureOppositionDetteSV() { Code="APR", Libelle="Avance sur prestations" },
                new NatureOppositionDetteSV() { Code="IEC", Libelle="Indu suite à erreur comptable" },
                new NatureOppositionDetteSV() { Code="IND", Libelle="Indu sur prestations (erreur tech. de dest)" },
                new NatureOppositionDetteSV() { Code="IPH", Libelle="Indu sur avance pharmacie" },
                new NatureOppositionDetteSV() { Code="IPI", Libelle="Créance non gérée par caisse gestionnaire (en dispositif caisse centralisation des paiements)" },
                new NatureOppositionDetteSV() { Code="ISP", Libelle="Impayé mandat ou virement soldé" },
                new NatureOppositionDetteSV() { Code="ODL", Libelle="Opposition interne paiement en double" },
                new NatureOppositionDetteSV() { Code="OID", Libelle="Opposition interne diverse" },
                new NatureOppositionDetteSV() { Code="REL", Libelle="Reliquat" },
                new NatureOppositionDetteSV() { Code="VMI", Libelle="Virement ou mandat impayé" },
                new NatureOppositionDetteSV() { Code="PSQ", Libelle="Indu article L133.4" }



            };

            // Codes are two-digit strings. Callers holding a number must format it with its
            // leading zero: "01" matches, "1" does not.
            TypeRetourRSPs = new List<TypeRetourRspSV>()
            {
                new TypeRetourRspSV() { Code="01", Libelle="Retour sur prestation en flux électronique" },
                new TypeRetourRspSV() { Code="02", Libelle="Retour sur prestation en facturation papier" },
                new TypeRetourRspSV() { Code="03", Libelle="Paiements ponctuels ou forfaitaires" },
                new TypeRetourRspSV() { Code="04", Libelle="Rappels sur prestation" },
                new TypeRetourRspSV() { Code="05", Libelle="Retenues" }


            };

            // Codes are one or two letters, and "F", "D" and "FD" are separate entries. A lookup
            // for "FD" matches only the last of these, since the comparison is on the whole
            // string, not a prefix.
            TypeFactureRSPs = new List<TypeFactureRspSV>()
            {
                new TypeFactureRspSV() { Code="A", Libelle="Flux AMC" },
                new TypeFactureRspSV() { Code="B", Libelle="Flux B2 ou Sesam dégradé" },
                new TypeFactureRspSV() { Code="D", Libelle="DRE" },
                new TypeFactureRspSV() { Code="F", Libelle="FSE" },
                new TypeFactureRspSV() { Code="FD", Libelle="FSE + DRE" },
                new TypeFactureRspSV() { Code="P", Libelle="Facture papier AMO ou AMO+AMC" },
                new TypeFactureRspSV() { Code="S", Libelle="Facturation en ligne (SEFI)" },
                new TypeFactureRspSV() { Code="C", Libelle="Facturation papier AMC" },
                new TypeFactureRspSV() { Code="E", Libelle="Rappel sur prestations" },
                new TypeFactureRspSV() { Code="R", Libelle="RESERVE POUR LES ECHANGES INTER-CENTRES DE TRAITEMENT - REJETE" },
                new TypeFactureRspSV() { Code="L", Libelle="RESERVE POUR LES ECHANGES INTER-CENTRES DE TRAITEMENT - LIQUIDE" }



            };

            // The last entry's code is a single space. For example, GetLibelle<StatutPartAMOSV>("
            // ") returns its label, while GetLibelle<StatutPartAMOSV>("") finds no match and
            // returns null.
            StatutParAMOs = new List<StatutPartAMOSV>()
            {
                new StatutPartAMOSV() { Code="P", Libelle="Payé" },
                new StatutPartAMOSV() { Code="R", Libelle="Rejeté" },
                new StatutPartAMOSV() { Code="D", Libelle="Différé" },
                new StatutPartAMOSV() { Code=" ", Libelle="Ps de traitement de cette Part" }

            };

            // Codes "A" and "F" carry the same label, and the last entry again uses a single space
            // as its code. GetEntity returns distinct objects for "A" and "F" even though their
            // labels are equal.
            TraitementPartAMCs = new List<TraitementParAMCSV>()
            {
                new TraitementParAMCSV() { Code="N", Libelle="Envoi de l'image décompte en Noémie 1 suite à TP sur la part AMC" },
                new TraitementParAMCSV() { Code="V", Libelle="Ordre de virement distinct pour la part AMO et la part AMC" },
                new TraitementParAMCSV() { Code="C", Libelle="Paiement coordonné (CMU, REFERENT, NOEMIE 3 …)" },
                new TraitementParAMCSV() { Code="E", Libelle="Eclatement sur le poste" },
                new TraitementParAMCSV() { Code="A", Libelle="Eclatement par un OCT" },
                new TraitementParAMCSV() { Code="F", Libelle="Eclatement par un OCT" },
                new TraitementParAMCSV() { Code=" ", Libelle="Pas de traitement de la part AMC" }


            };

            // One-letter codes. Lookups compare the whole code, so each letter maps to exactly one
            // entry here.
            TypePeriodicites = new List<TypePeriodiciteSV>()
            {
                new TypePeriodiciteSV() { Code="H", Libelle="Hebdo" },
                new TypePeriodiciteSV() { Code="M", Libelle="Mensuel" },
                new TypePeriodiciteSV() { Code="T", Libelle="Trimestriel" },
                new TypePeriodiciteSV() { Code="S", Libelle="Semestriel" },
                new TypePeriodiciteSV() { Code="A", Libelle="Annuel" },
                new TypePeriodiciteSV() { Code="P", Libelle="Ponctuel" }


            };

            // Three one-letter codes. Any other value passed to the lookups for this type returns
            // null.
            NiveauRejets = new List<NiveauRejetSV>()
            {
                new NiveauRejetSV() { Code="F", Libelle="Facture" },
                new NiveauRejetSV() { Code="L", Libelle="Ligne de prestation" },
                new NiveauRejetSV() { Code="A", Libelle="Code affiné" }

            };

            // Two-digit string codes with gaps between them ("03" then "10"). Codes "02" and "03"
            // share a label, so GetLibelle cannot tell them apart by its result.
            ServiceAMOs = new List<ServiceAMOSV>()
            {
                new ServiceAMOSV() { Code="01", Libelle="CSS géré par un AMO" },
                new ServiceAMOSV() { Code="02", Libelle="CSS géré par un AMC" },
                new ServiceAMOSV() { Code="03", Libelle="CSS géré par un AMC" },
                new ServiceAMOSV() { Code="10", Libelle="Sortant CSS" },
                new ServiceAMOSV() { Code="11", Libelle="ACS TP Social AMO" },
                new ServiceAMOSV() { Code="12", Libelle="ACS A" },
                new ServiceAMOSV() { Code="13", Libelle="ACS B" },
                new ServiceAMOSV() { Code="14", Libelle="ACS C" }

            };

            // Built after all thirteen lists above, since each ToList call needs its source list
            // assigned. ToList<ICodeLibelle> relies on each entry type implementing ICodeLibelle.
            // Each call creates a new list, so the dictionary and the public properties share
            // entry objects but not list instances. A type added here needs its own key and its
            // own list; a second entry with the same key would make the initializer throw.
            dicoListeRepository = new Dictionary<Type, List<ICodeLibelle>>()
            { { typeof(TypeEmetteurDestinataireSV), EmetteurDestinataires.ToList<ICodeLibelle>() },
              { typeof(NatureAssuranceSV), NatureAssurances.ToList<ICodeLibelle>() },
              { typeof(ComplementaireActeSV), CodeComplementaireActes.ToList<ICodeLibelle>() },
              { typeof(QualificatifDepenseSV), QualificatifDepenses.ToList<ICodeLibelle>() },
              { typeof(NatureOpeRecuperationSV), NatureOpeRecuperations.ToList<ICodeLibelle>() },
              { typeof(NatureOppositionDetteSV), NatureOppositionDettes.ToList<ICodeLibelle>() },
              { typeof(TypeRetourRspSV), TypeRetourRSPs.ToList<ICodeLibelle>() },
              { typeof(TypeFactureRspSV), TypeFactureRSPs.ToList<ICodeLibelle>() },
              { typeof(StatutPartAMOSV), StatutParAMOs.ToList<ICodeLibelle>() },
              { typeof(TraitementParAMCSV), TraitementPartAMCs.ToList<ICodeLibelle>() },
              { typeof(TypePeriodiciteSV), TypePeriodicites.ToList<ICodeLibelle>() },
              { typeof(NiveauRejetSV), NiveauRejets.ToList<ICodeLibelle>() },
              { typeof(ServiceAMOSV), ServiceAMOs.ToList<ICodeLibelle>() }
            };


            // Filled after the dictionary and not added to it. Code is written out for each entry
            // rather than derived from the enum name, because the pattern varies. CCAM_9_1 becomes
            // "CCAM-9.1", while TB02_1 becomes "TB02-1" and TB23 stays "TB23".
            CommandCcams = new List<CommandCcamSV>()
            {
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_1,Code="CCAM-1", Libelle="Existence du code de l'acte"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_2,Code="CCAM-2",Libelle="activités applicables"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_3,Code="CCAM-3", Libelle="code extension documentaire"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_4a,Code="CCAM-4a", Libelle="nombre maximum de phases de traitement"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_5,Code="CCAM-5", Libelle="code structuré de l'acte"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_6,Code="CCAM-6",  Libelle="modificateurs applicables"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_7,Code="CCAM-7",  Libelle="libellé court"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_8,Code="CCAM-8", Libelle="libellé long"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_9,Code="CCAM-9", Libelle="type acte (procédure, acte isolé ou acte complémentaire)"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_9_1,Code="CCAM-9.1", Libelle="Procédures incluant l'acte"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_10,Code="CCAM-10", Libelle="conditions générales"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_11,Code="CCAM-11", Libelle="notes"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_12,Code="CCAM-12", Libelle="Catégorie médicale"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_13,Code="CCAM-13", Libelle="actes pouvant être associés"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_14,Code="CCAM-14", Libelle="actes incompatibles"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_15,Code="CCAM-15", Libelle="sexe compatible"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_16a,Code="CCAM-16a", Libelle="arborescence"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_18,Code="CCAM-18", Libelle="date création"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_19,Code="CCAM-19", Libelle="date fin"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_20,Code="CCAM-20", Libelle="numéros de recommendations médicales"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_22,Code="CCAM-22", Libelle="admission au remboursement"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_24,Code="CCAM-24", Libelle="acte sousmis à entente préalable"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_25,Code="CCAM-25", Libelle="codes exonération du ticket modérateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_30_1,Code="CCAM-30.1", Libelle="natures d'assurances permises"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_32a,Code="CCAM-32a", Libelle="spécialités autorisées à exécuter l'acte"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_37,Code="CCAM-37", Libelle="prix unitaire de base"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_39,Code="CCAM-39", Libelle="supplément de charge cabinet"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_40a,Code="CCAM-40a", Libelle="nécessité d'un agrément radio"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_41,Code="CCAM-41", Libelle="compatibilité avec des frais de déplacement"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_42,Code="CCAM-42", Libelle="code regroupement pour les AMC"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_43a,Code="CCAM-43a", Libelle="indication acte dentaire et nombre minimum de dents à traiter"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_44,Code="CCAM-44", Libelle="dents incompatibles"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_45,Code="CCAM-45", Libelle="age minimum"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_46,Code="CCAM-46", Libelle="age maximum"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_47a,Code="CCAM-47a", Libelle="majoration du prix unitaire pour un DOM"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.CCAM_52a,Code="CCAM-52a", Libelle="liste des codes forfaits CMU compatibles"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB02_1,Code="TB02-1", Libelle="règles tarifaire"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB02_2,Code="TB02-2", Libelle="liste des codes association non prévues"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB06_1,Code="TB06-1", Libelle="age minimum pour un code modificateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB06_2,Code="TB06-2", Libelle="age maximum pour un code modificateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB07_1,Code="TB07-1", Libelle="seuil minimum pour exoneration TM"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB08_1,Code="TB08-1", Libelle="jour férié en fonction du numéro de caisse"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB09_1,Code="TB09-1", Libelle="compatibilité entre deux modificateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB10_1,Code="TB10-1", Libelle="Top contrôle cohérence d’un modificateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB10_2,Code="TB10-2", Libelle="Top présence multiple d’un modificateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB11_1,Code="TB11-1", Libelle="forfait associé à un modificateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB11_2,Code="TB11-2", Libelle="taux associé à un modificateur"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB11_3,Code="TB11-3", Libelle="liste des modificateurs autorisés"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB12_1,Code="TB12-1", Libelle="Forfait à appliquer sur la base de remboursement pour les PS non conventionnés"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB12_2,Code="TB12-2", Libelle="Taux à appliquer sur la base de remboursement pour les PS non conventionnés"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB13_1,Code="TB13-1", Libelle="liste des codes regroupement existants"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB15_1,Code="TB15-1", Libelle="modificateur pour l’Assurance Maladie Complémentaire (AMC)"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB15_2,Code="TB15-2", Libelle="nombre de modificateurs transmissibles à l’AMC"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB19_1,Code="TB19-1", Libelle="nombre de modificateurs tarifant"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB20_1,Code="TB20-1", Libelle="codes «association non prévue» utilisable conjointement"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB21_1,Code="TB21-1", Libelle="liste des mots clés"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB22_3,Code="TB22-3", Libelle="grille tarifaire pour un contexte tarifaire"},
                 new CommandCcamSV(){ Command=EnumSRTCommand.TB23,Code="TB23", Libelle="infos grille tarifaire"}

            };



            #endregion
        }

        /// <summary>
        /// Returns the label of the first entry of type T whose Code equals the given string, or
        /// null when T has no list in the dictionary or no code matches. A null code matches only
        /// an entry whose Code is null. The comparison is exact and case-sensitive. For example,
        /// GetLibelle&lt;TypePeriodiciteSV&gt;("M") returns "Mensuel", while "m" returns null.
        /// </summary>
        public static string GetLibelle<T>(string code) where T : CodeLibelleBase
        {
            List<ICodeLibelle> tab = null;

            // Only the thirteen types registered in the static constructor are found. Any other T
            // that meets the constraint ends here with null.
            if (!dicoListeRepository.TryGetValue(typeof(T), out tab))
            {
                return null;
            }

            if (tab == null)
            {
                return null;
            }
            // Scans the list in order and stops at the first matching code. With unique codes per
            // list this is the only match, and a miss yields null from FirstOrDefault.
            return tab.Where(x => x.Code == code).Select(x => x.Libelle).FirstOrDefault<string>();
        }

        /// <summary>
        /// Returns the registered entry object itself, not a copy, or null (default of a class
        /// type) when the type or code is not found. Since the same instance is referenced from the
        /// public list, changes a caller makes to the returned object are seen by every later
        /// lookup.
        /// </summary>
        public static T GetEntity<T>(string code) where T : CodeLibelleBase
        {
            List<ICodeLibelle> tab = null;
            // Same type lookup as GetLibelle. An unregistered T, or one that is only a subclass of
            // a registered type, returns default(T) rather than throwing.
            if (!dicoListeRepository.TryGetValue(typeof(T), out tab))
            {
                return default(T);
            }
            if (tab == null)
            {
                return default(T);
            }
            // The filter runs on ICodeLibelle, then Cast<T> converts the matches back. The cast
            // succeeds because the list stored under typeof(T) was built from a List of T. Only
            // the first match is returned.
            return tab.Where(x => x.Code == code).Cast<T>().FirstOrDefault<T>();
        }

        /// <summary>
        /// Finds the CCAM entry for an enum value by a linear scan of CommandCcams. Returns null
        /// when the value has no entry, so callers must check the result before using Code or
        /// Libelle.
        /// </summary>
        public static CommandCcamSV GetCommandCcam(EnumSRTCommand cmd)
        {
            // List.Find returns the first element satisfying the predicate. If two entries ever
            // shared a Command value, the one listed earlier in the static constructor would win.
            return CommandCcams.Find(x => x.Command == cmd);
        }

    }

}
