/*
 * Keeps a static, hand-written table of CCAM bridge acts and answers lookups against it, filtered
 * by an adjustable "current date" that is compared with the convention start date. SetCurrentDate
 * changes the shared CurrentDate. That value drives both EnableConvention2018 and the validity
 * window in GetBridgeActesCodes, so a date override must be set before those are queried.
 * IsCodeCCAMBridge only parses a string into the CodeBridgeCCAM enum. IsCodeCCAMBridgeBase adds a
 * table lookup on the parsed value and checks for ActeType.Base. getDataActeRefFromCode finds an
 * entry by its string code and returns the result of DeepCopy rather than the table instance.
 */
using System;
using BridgeToolLib.Model;
using System.Collections.Generic;

namespace BridgeToolLib.Data
{

    /// <summary>
    /// Every member is static, so the table and CurrentDate are shared by all callers in the
    /// process. A date set through SetCurrentDate by one caller changes the results seen by every
    /// other caller.
    /// </summary>
    public static class ActesTableBaseCCAM
    {
        //Définition du filtre de types d'actes en date du 11/06/2019 :
        //Date de début de la convention entre Moins d'un Euro et Honoraire Libre
        //Cette date ne pourra pas encore être connu à l'intégration du logiciel et risque de changer
        private static DateTime DateDebutConvention => new DateTime(2019,04,01);
        //Nous retirons une journée par rapport au premier Avril pour obtenir le dernier jour des actes hors convention.
        private static DateTime DateFinHorsConvention => DateDebutConvention.AddDays(-1);
        /// <summary>
        /// The initializer runs once, when the class is first used, so the value is the moment of
        /// first use and it never advances by itself. It keeps its time-of-day part, while the
        /// convention bounds are at midnight. For example, if the class is first touched late on
        /// the day before DateDebutConvention, EnableConvention2018 stays false for the rest of the
        /// process unless SetCurrentDate is called.
        /// </summary>
        private static DateTime CurrentDate { get; set; } = DateTime.Now;
        //Le date de fin de validité des actes hors convention ne pourra pas être connu avant Mars 2019
        public static bool EnableConvention2018 { get { return CurrentDate >= DateDebutConvention; } }
        /// <summary>
        /// Replaces the shared date used by EnableConvention2018 and GetBridgeActesCodes. No method
        /// here restores the clock-based value, so going back to "now" means passing DateTime.Now
        /// explicitly. Passing DateDebutConvention or any later value makes EnableConvention2018
        /// true.
        /// </summary>
        public static void SetCurrentDate(DateTime currentDate) { CurrentDate = currentDate; }

        //Données de la base CCAM transcrites à la main pour les actes pertinent du module PBC
        private static List<ActeElementCCAM> _dataRef = new List<ActeElementCCAM>()
        {
            new ActeElementCCAM()
            {
                // Each entry pairs a CodeBridgeCCAM value with a Panier, a Type and optional
                // ValidationRules, Extensions and validity bounds. The list is built once, in
                // table order, which is also the order GetBridgeActesCodes returns codes in. This
                // first entry sets no rules, extensions or bounds, so whether it is listed depends
                // only on the default values of DateDebutValidite and DateFinValidite in
                // ActeElementCCAM. Lookups by code take the first match, so a code added twice
                // would hide its second entry.
                CodeCCAM = CodeBridgeCCAM.HBLD034,
                Type= ActeType.Provisoire,
                Remboursement=0,
                Panier=PanierDeSoin.Libre
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD033,
                Panier =PanierDeSoin.Sante100,
                Type=ActeType.Base,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD040,
                Panier =PanierDeSoin.Modere,
                Type=ActeType.Base,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689

                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD043,
                Panier =PanierDeSoin.Modere,
                Type=ActeType.Base,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD023,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689
                },
                DateFinValidite=DateFinHorsConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD785,
                Panier =PanierDeSoin.Sante100,
                Priority=CodePriority.High,
                Type=ActeType.Base,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2 },BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD227,
                Panier =PanierDeSoin.Modere,
                Type=ActeType.Base,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{3,4,5,6,7,8 },BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD425,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Remboursement=0,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramoceramique,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramoceramique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD178,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Remboursement=0,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Precieu,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Precieu,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter)
                },
                Extensions=new List<CodeBridgeCCAM>()
                {
                    CodeBridgeCCAM.HBMD490,
                    CodeBridgeCCAM.HBMD342,
                    CodeBridgeCCAM.HBMD082,
                    CodeBridgeCCAM.HBMD479,
                    CodeBridgeCCAM.HBMD072,
                    CodeBridgeCCAM.HBMD081,
                    CodeBridgeCCAM.HBMD087,
                    CodeBridgeCCAM.HBMD776,
                    CodeBridgeCCAM.HBMD689
                },
                DateDebutValidite=DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD750,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Remboursement=0,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Pilier),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,4,5 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD411,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Remboursement=0,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Pilier),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,4,5 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD321,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Remboursement=0,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Pilier),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,4,5 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD465,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Remboursement=0,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Pilier),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,4,5 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD179,
                Type=ActeType.Base,
                Lonely=true,
                Remboursement=0,
                Panier = PanierDeSoin.Libre,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Indefini,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{4,5,6,7,8 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD466,
                Type=ActeType.Base,
                Lonely=true,
                Remboursement=0,
                Panier = PanierDeSoin.Libre,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Indefini,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD414,
                Type=ActeType.Base,
                Lonely=true,
                Remboursement=0,
                Panier = PanierDeSoin.Libre,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Indefini,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{4,5,6,7,8 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD453,
                Type=ActeType.Base,
                Lonely=true,
                Remboursement=0,
                Panier = PanierDeSoin.Libre,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Indefini,BridgeElementType.Pilier, 2),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 2),
                    ActeValidationRule.ConfigurationRule(2,BridgeElementType.Inter),
                    ActeValidationRule.ConfigurationRule(3,BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{42,41,31,32 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD088,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.Base,
                Lonely=true,
                Remboursement=0,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2 },BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,3,4 },BridgeElementType.Pilier)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD093,
                Type=ActeType.Base,
                Lonely=true,
                Remboursement=0,
                Panier = PanierDeSoin.Libre,
                PEC_CMU=false,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Indefini,BridgeElementType.Pilier, 1),
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2 },BridgeElementType.Inter),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,3,4 },BridgeElementType.Pilier)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD479,
                Type=ActeType.ElemSupp1,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD433,
                Type=ActeType.ElemSupp2,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD072,
                Type=ActeType.ElemSupp3Plus,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD490,
                Type=ActeType.ElemSupp1,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD342,
                Type=ActeType.ElemSupp2,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD082,
                Type=ActeType.ElemSupp3Plus,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD081,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.PilierSupp,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Pilier, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD087,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.PilierSupp,
                Remboursement=0,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Pilier, 1)
                }
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD776,
                Type=ActeType.ElemExt,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Metal,BridgeElementType.Inter, 1),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,4,5,6,7,8 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBMD689,
                Type=ActeType.ElemExt,
                Remboursement=0,
                Panier =PanierDeSoin.Libre,
                ValidationRules=new List<ActeValidationRule>()
                {
                    ActeValidationRule.DefinitionRule(BridgeMateriau.Ceramometallique,BridgeElementType.Inter, 1),
                    ActeValidationRule.LocalisationRule(new List<byte>{1,2,4,5,6,7,8 },BridgeElementType.Inter)
                },
                DateDebutValidite = DateDebutConvention
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD090,
                Panier =PanierDeSoin.Sante100,
                Type=ActeType.InlayCore,
                Remboursement= 0
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD745,
                Panier =PanierDeSoin.Modere,
                Type=ActeType.InlayCore,
                Remboursement= 0
            },
            new ActeElementCCAM()
            {
                CodeCCAM = CodeBridgeCCAM.HBLD245,
                Panier =PanierDeSoin.Libre,
                Type=ActeType.InlayCore,
                Remboursement= 0
            }
        };

        //Récupération d'une liste de code d'actes acceptés par l'outil de planification de bridge
        public static List<string> GetBridgeActesCodes()
        {
            // A new list is built on every call, so callers may modify the result without touching
            // the table.
            var res = new List<string>();
            // The scan walks _dataRef in declaration order and keeps that order in the output.
            foreach (var data in _dataRef)
            {
                // The start bound is inclusive and the end bound is exclusive. Entries with
                // DateDebutValidite = DateDebutConvention appear only once CurrentDate reaches
                // that instant. The one entry bounded by DateFinHorsConvention drops out as soon
                // as CurrentDate reaches DateFinHorsConvention itself. Entries that leave a bound
                // unset rely on the default value ActeElementCCAM gives that property.
                if(CurrentDate>=data.DateDebutValidite && CurrentDate<data.DateFinValidite)
                {
                    // The string form comes from CodeCCAMStr, the same property
                    // getDataActeRefFromCode matches against. Codes returned here can therefore be
                    // looked up there.
                    res.Add(data.CodeCCAMStr);
                }
            }
            // The result can be empty if no entry's window contains CurrentDate.
            return res;
        }

        //Valide la validité d'un code d'acte fourni en paramètre avec la réponse
        public static bool IsCodeCCAMBridge(string codeCCAM, out CodeBridgeCCAM codeBridgeCCAM)
        {
            // Trim removes all leading and trailing Unicode white space, non-breaking spaces
            // included, but leaves inner spaces and letter case unchanged. A null codeCCAM throws
            // here because Trim is called on it directly.
            codeCCAM = codeCCAM.Trim();/*por retirer le character unicode 160 (0x00A0 un espace insecable) s'il y en a un*/
            // Success depends only on whether the trimmed text parses as a CodeBridgeCCAM value.
            // The check does not consult _dataRef or the validity window. The parse is
            // case-sensitive, unlike getDataActeRefFromCode, which upper-cases its input first. On
            // failure, codeBridgeCCAM is set to the enum's default value.
            return  Enum.TryParse(codeCCAM, out codeBridgeCCAM);
        }

        /// <summary>
        /// Reports whether a code string both parses as CodeBridgeCCAM and belongs to a table entry
        /// of type Base. CurrentDate is not checked, so a Base entry outside its validity window
        /// still returns true.
        /// </summary>
        public static bool IsCodeCCAMBridgeBase(string codeCCAM)
        {
            // The && short-circuits, so the table is searched only after a successful parse. If
            // Find returns null, the ?. yields a null Type, which is not equal to Base, giving
            // false. Traced: "HBLD033" parses and finds a Base entry, giving true. "HBMD479" finds
            // an ElemSupp1 entry, giving false. A code that parses but has no table entry also
            // gives false.
            return IsCodeCCAMBridge(codeCCAM, out CodeBridgeCCAM code) && _dataRef.Find(data => data.CodeCCAM == code)?.Type == ActeType.Base;
        }

        //Récupération d'un acte dans la base de données des actes bridges autorisé par l'outil de planification
        public static ActeElementCCAM getDataActeRefFromCode(String Reference)
        {
            // Input is upper-cased with the invariant culture and then trimmed, so " hbld033 "
            // becomes "HBLD033" before matching. A null Reference throws here.
            String CodeRef = Reference.ToUpperInvariant().Trim();
            // string.Compare without options is case-sensitive, and a result of 0 means equal. The
            // upper-casing above is what makes lower-case input match here. Find stops at the
            // first matching entry in table order.
            var res = _dataRef.Find(a => string.Compare(a.CodeCCAMStr, CodeRef) == 0);
            // Returns null when no entry matches. The validity window is not applied, so entries
            // outside their dates can still be returned. A match is passed through
            // CopyActeElementCCAM, so the caller gets what DeepCopy produces instead of the
            // reference held in _dataRef.
            return res == null ? null : CopyActeElementCCAM(res);
        }

        //Récupération d'une copie profonde d'un acte de la base de données des actes bridges autorisé par l'outil de planification
        public static ActeElementCCAM CopyActeElementCCAM(ActeElementCCAM acte)
        {
            // Delegates entirely to ActeElementCCAM.DeepCopy. The method is public, so it can also
            // copy instances that did not come from the table.
            return acte.DeepCopy();
        }
    }
}
