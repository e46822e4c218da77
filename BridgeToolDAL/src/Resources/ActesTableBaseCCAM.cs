/*
 * Static tables for the thirteen bridge CCAM codes. _dataRef holds each act's structure: position,
 * pier and intermediate counts, material flags and reimbursement, with no label or tariff.
 * DataDemo repeats the same codes and adds labels, the RefActe "DemoCyvelix" and standard tariffs;
 * the data factory uses it as its fallback list. The code list and the demo list are built on
 * first access and cached. Lookups into the reference table return copies.
 */
using BridgeToolModel;
using System.Collections.Generic;

namespace BridgeToolDAL.Resources
{
    public static class ActesTableBaseCCAM
    {
        #region Variables
        //Déclaration des codes CCAM à récupérer dans la Base Cyvelix
        private static List<string> _BridgeActesCodes;
        /// <summary>
        /// Every code listed here must also exist in the database, or GetDataFromDB returns no
        /// acts. The order of entries sets the order of GetBridgeActesCodes. Going by the demo
        /// labels, positionnement 1, 2 and 3 mark the first, second, and third-or-later
        /// supplementary element, while 0 marks the three-element base bridge.
        /// </summary>
        private static List<ActeElementCCAM> _dataRef = new List<ActeElementCCAM>()
        {
            #region Référence des Data Actes
            new ActeElementCCAM() { CodeCCAM = "HBLD034", positionnement = -1, nbPilier = 0, nbInter = 0, Rembousement = 0 },
            new ActeElementCCAM() { CodeCCAM = "HBLD033", positionnement = 0, nbPilier = 2, nbInter = 1, PilierMetal = true, InterMetal = true, Rembousement = 279.5 },
            new ActeElementCCAM() { CodeCCAM = "HBLD040", positionnement = 0, nbPilier = 2, nbInter = 1, PilierMetal = true, PilierCeram = true, InterMetal = true, Rembousement = 279.5 },
            new ActeElementCCAM() { CodeCCAM = "HBLD043", positionnement = 0, nbPilier = 2, nbInter = 1, PilierMetal = true, PilierCeram = true, InterCeram = true, Rembousement = 279.5 },
            new ActeElementCCAM() { CodeCCAM = "HBLD023", positionnement = 0, nbPilier = 2, nbInter = 1, PilierCeram = true, InterCeram = true, Rembousement = 279.5 },
            new ActeElementCCAM() { CodeCCAM = "HBMD479", positionnement = 1, nbPilier = 0, nbInter = 1, InterCeram = true, Rembousement = 0.1 },
            new ActeElementCCAM() { CodeCCAM = "HBMD433", positionnement = 2, nbPilier = 0, nbInter = 1, InterCeram = true, Rembousement = 0.1 },
            new ActeElementCCAM() { CodeCCAM = "HBMD072", positionnement = 3, nbPilier = 0, nbInter = 1, InterCeram = true, Rembousement = 10.75 },
            new ActeElementCCAM() { CodeCCAM = "HBMD490", positionnement = 1, nbPilier = 0, nbInter = 1, InterMetal = true, Rembousement = 0.1 },
            new ActeElementCCAM() { CodeCCAM = "HBMD342", positionnement = 2, nbPilier = 0, nbInter = 1, InterMetal = true, Rembousement = 0.1 },
            new ActeElementCCAM() { CodeCCAM = "HBMD082", positionnement = 3, nbPilier = 0, nbInter = 1, InterMetal = true, Rembousement = 10.75 },
            new ActeElementCCAM() { CodeCCAM = "HBMD081", positionnement = 1, nbPilier = 1, nbInter = 0, PilierMetal = true, Rembousement = 107.5 },
            new ActeElementCCAM() { CodeCCAM = "HBMD087", positionnement = 1, nbPilier = 1, nbInter = 0, PilierCeram = true, Rembousement = 107.5 }
            #endregion
        };


        //Chargement de données de démonstration
        private static List<ActeElementCCAM> _dataDemo; 
        #endregion

        #region Méthodes et propriétés
        // Retourne la liste des codes CCAM de la table
        public static List<string> GetBridgeActesCodes()
        {
            // The list is built once from _dataRef and the same instance is handed to every
            // caller, so a caller that modifies it changes what all later callers see.
            if (_BridgeActesCodes == null)
            {
                _BridgeActesCodes = new List<string>();
                foreach (ActeElementCCAM acte in _dataRef)
                {
                    _BridgeActesCodes.Add(acte.CodeCCAM);
                }
            }
            return _BridgeActesCodes;
        }

        // Retourne les données de démo
        public static List<ActeElementCCAM> DataDemo
        {
            get
            {
                if (_dataDemo == null)
                {
                    // The entries follow _dataRef code for code with matching structural values.
                    // TarifCMU is left at its default.
                    _dataDemo = new List<ActeElementCCAM>()
                    {
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBLD034", Libelle = "Bridge provisoire", positionnement = -1, nbPilier = 0, nbInter = 0, Rembousement = 0, TarifStandard = 300 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBLD033", Libelle = "Bridge de base 3 éléments métal", positionnement = 0, nbPilier = 2, nbInter = 1, PilierMetal = true, InterMetal = true, Rembousement = 279.5, TarifStandard = 300.25 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBLD040", Libelle = "Bridge de base 1 pilier céram et 2 éléments métal", positionnement = 0, nbPilier = 2, nbInter = 1, PilierMetal = true, PilierCeram = true, InterMetal = true, Rembousement = 279.5, TarifStandard = 350.31 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBLD043", Libelle = "Bridge de base 1 pilier métal et 2 éléments céram", positionnement = 0, nbPilier = 2, nbInter = 1, PilierMetal = true, PilierCeram = true, InterCeram = true, Rembousement = 279.5, TarifStandard = 400.28 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBLD023", Libelle = "Bridge de base 3 éléments céram", positionnement = 0, nbPilier = 2, nbInter = 1, PilierCeram = true, InterCeram = true, Rembousement = 279.5, TarifStandard = 450.67 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD479", Libelle = "1er inter céram supp.", positionnement = 1, nbPilier = 0, nbInter = 1, InterCeram = true, Rembousement = 0.1, TarifStandard = 100.21 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD433", Libelle = "2ème inter céram supp.", positionnement = 2, nbPilier = 0, nbInter = 1, InterCeram = true, Rembousement = 0.1, TarifStandard = 100.53 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD072", Libelle = "Inter céram supp. (3ème ou plus)", positionnement = 3, nbPilier = 0, nbInter = 1, InterCeram = true, Rembousement = 10.75, TarifStandard = 100.78 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD490", Libelle = "1er inter métal supp.", positionnement = 1, nbPilier = 0, nbInter = 1, InterMetal = true, Rembousement = 0.1, TarifStandard = 75.25 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD342", Libelle = "2ème inter métal supp.", positionnement = 2, nbPilier = 0, nbInter = 1, InterMetal = true, Rembousement = 0.1, TarifStandard = 75.51 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD082", Libelle = "Inter métal supp. (3ème ou plus)", positionnement = 3, nbPilier = 0, nbInter = 1, InterMetal = true, Rembousement = 10.75, TarifStandard = 75.86 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD081", Libelle = "Pilier métal supp.", positionnement = 1, nbPilier = 1, nbInter = 0, PilierMetal = true, Rembousement = 107.5, TarifStandard = 150.29 },
                        new ActeElementCCAM() { RefActe="DemoCyvelix", CodeCCAM = "HBMD087", Libelle = "Pilier céram supp.", positionnement = 1, nbPilier = 1, nbInter = 0, PilierCeram = true, Rembousement = 107.5, TarifStandard = 250.32 }
                    };
                }
                return _dataDemo;
            }
        }

        //Retourne le libelle de l'acte de démo à partir du code CCAM
        public static string GetDataDemoLibelle(string codeCCAM)
        {
            // The lookup is an exact, case-sensitive match. When the code is absent, the empty
            // string returned tells GetDataFromDB to write the code without a " - label" suffix.
            ActeElementCCAM Acte = DataDemo.Find(acte => acte.CodeCCAM == codeCCAM);
            if (Acte != null) return Acte.Libelle;
            return string.Empty;
        }
        //Retourne un acte de référence
        public static ActeElementCCAM getDataActeRefFromCode(string Reference)
        {
            // string.Compare here is case-sensitive, so "hbld033" finds nothing and null is
            // returned, which GetDataFromDB treats as a row to skip.
            ActeElementCCAM acteTmp = _dataRef.Find(a => string.Compare(a.CodeCCAM, Reference) == 0);
            if (acteTmp != null)
            {
                // Returning a copy lets the caller overwrite Libelle, tariffs and RefActe without
                // touching the shared reference entry.
                return CopyActeElementCCAM(acteTmp);
            }
            return null;
        }
        /// <summary>
        /// Builds a new object with the thirteen listed properties copied across. Any
        /// ActeElementCCAM member not named here is left at its default value in the copy.
        /// </summary>
        public static ActeElementCCAM CopyActeElementCCAM(ActeElementCCAM acte)
        {
            ActeElementCCAM nouvActe = new ActeElementCCAM()
            {
                CodeCCAM = acte.CodeCCAM,
                Libelle = acte.Libelle,
                PilierCeram = acte.PilierCeram,
                PilierMetal = acte.PilierMetal,
                InterCeram = acte.InterCeram,
                InterMetal = acte.InterMetal,
                nbInter = acte.nbInter,
                nbPilier = acte.nbPilier,
                positionnement = acte.positionnement,
                RefActe = acte.RefActe,
                Rembousement = acte.Rembousement,
                TarifStandard = acte.TarifStandard,
                TarifCMU = acte.TarifCMU
            };
            return nouvActe;
        }
        #endregion
    }
}
