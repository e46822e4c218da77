/*
 * Implements IDataProvider by reading the bridge acts from the CyvelixV3 database and building
 * each result from a copy of the matching reference act in ActesTableBaseCCAM. GetData loads on
 * first use, and RefreshData reloads and returns either the act count or a negative status.
 * GetDataFromDB initializes CaldelixNetDALManager at most once per success, checks that every
 * reference code came back, and publishes the missing ones through DataAccess.MissingCCAMCodes.
 * Any exception during a refresh swaps in the demo acts.
 */
using BridgeToolDAL.Interfaces;
using BridgeToolDAL.Resources;
using BridgeToolModel;
using CaldelixNetDAL;
using Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BridgeToolDAL.DataFactory
{
    /// <summary>
    /// Loads bridge acts from the CyvelixV3 database through CaldelixNetDALManager and keeps the last
    /// result in LActes.
    /// </summary>
    public class CyvelixV3DataFactory : IDataProvider
    {
        #region Variables
        private List<ActeElementCCAM> LActes;
        /// <summary>
        /// Stays true once Initialize succeeds. It stops Initialize from being repeated and tells
        /// the catch block whether Btrieve may be disposed.
        /// </summary>
        private bool CaldelixNetManagerInitialized;
        #endregion

        #region Méthodes et propriétés

        public List<ActeElementCCAM> GetData()
        {
            // After any refresh, LActes holds either the database list or the demo list, so later
            // calls do not retry the database.
            if (LActes == null) RefreshData();
            return LActes;
        }
        /// <summary>
        /// Returns the number of acts on success, -2 for an empty list, -3 when an exception
        /// replaced the list with demo data, or -1 for a null list.
        /// </summary>
        public int RefreshData()
        {
            int res;
            try
            {
                Log.Logger.Debug("BridgeToolDAL - GetData() - Récupération des données d'actes de la base CyvelixV3 pour le cabinet: " + DataAccess.NumCabinet.ToString());
                Log.Logger.Debug("BridgeToolDAL - GetData() - Patient CMU: " + (DataAccess.PatientCMU ? "Oui" : "Non"));
                LActes = new List<ActeElementCCAM>();

                LActes = GetDataFromDB();

                if (LActes.Count() > 0)
                {
                    Log.Logger.Debug("BridgeToolDAL - GetData() - Liste des actes de CyvelixV3 - Nombre d'actes trouvés : " + LActes.Count().ToString());
                    foreach (ActeElementCCAM acte in LActes)
                    {
                        Log.Logger.Debug("BridgeToolDAL - GetData() - Acte enregistré dans la liste : " + acte.CodeCCAM + " - " + acte.RefActe + " - " + acte.Libelle);
                    }
                    Log.Logger.Debug("OK");
                    res = LActes.Count();
                }
                else if(LActes == null)
                {
                    Log.Logger.Error("BridgeToolDAL - GetData() - Une erreur s'est produite dans la méthode CaldelixNetDALManager.ActesRepo.getActesFromCodes.");
                    res = -1;
                }
                else
                {
                    // An empty list also appears when even one reference code is missing, because
                    // GetDataFromDB then builds no acts at all.
                    Log.Logger.Information("BridgeToolDAL - GetData() - Des actes sont manquants ou aucun acte n'a été trouvé dans la base Cyvelix.");
                    res = -2;
                }

            }
            catch(Exception ex)
            {
                Log.Logger.Error("BridgeToolDAL - GetData() - Erreur lors du chargement des données des actes depuis la base CyvelixV3 - " + ex.Message);
                Log.Logger.Information("BridgeToolDAL - GetData() - Chargement des données de démo pour les actes de bridges.");
                LActes = null;
                // An exception can come before Initialize has succeeded, for example from the
                // initialization failure thrown in GetDataFromDB. In that case nothing is
                // disposed.
                if (CaldelixNetManagerInitialized)
                {
                    CaldelixNetDALManager.DisposeBtrieve();
                }
                LActes = ActesTableBaseCCAM.DataDemo;
                res = -3;
            }
            return res;
        }
        
        public List<ActeElementCCAM> GetDataFromDB()
        {
            List<ActeElementCCAM> res = new List<ActeElementCCAM>() ;
            // A failed Initialize is attempted again on the next call, because the flag stays
            // false.
            if (!CaldelixNetManagerInitialized) CaldelixNetManagerInitialized = CaldelixNetDALManager.Initialize(null);
            if (!CaldelixNetManagerInitialized)
            {
                throw new Exception("Impossible d'initialiser CaldelixNetManager");
            }

            List<PeltaTro.EntitiesV3.ActeParamV3> LActesV3 = new List<PeltaTro.EntitiesV3.ActeParamV3>();
            LActesV3 = CaldelixNetDALManager.ActesRepo.getActesFromCodes(ActesTableBaseCCAM.GetBridgeActesCodes(), DataAccess.NumCabinet, true, false);
            if(LActesV3 != null)
            {
                //Vérificaton si codes actes bridges contenu dans la base
                bool bMessage = false;
                List<string> codes = ActesTableBaseCCAM.GetBridgeActesCodes();
                StringBuilder msgCodes = new StringBuilder("");
                // Each reference code must appear in the returned rows, matched case-sensitively
                // on DepassementCMU.CodeCCAM. Every absent one adds a line, for example "HBMD087 -
                // Pilier céram supp.", with the label taken from the demo table.
                foreach (string Code in codes)
                {
                    //Recherche du code
                    if (LActesV3.Find(acte => acte.DepassementCMU.CodeCCAM == Code) == null)
                    {
                        string libCode = ActesTableBaseCCAM.GetDataDemoLibelle(Code);
                        msgCodes.AppendLine(Code + (!string.IsNullOrEmpty(libCode) ? " - " + libCode : ""));
                        if (!bMessage) bMessage = true;
                    }
                }

                // All or nothing: if any code is missing, res stays empty even when other rows
                // were found.
                if (LActesV3.Count > 0 && !bMessage)
                {
                    ActeElementCCAM acteV4 = new ActeElementCCAM();
                    foreach (PeltaTro.EntitiesV3.ActeParamV3 acteV3 in LActesV3)
                    {
                        // This is a fresh copy, so setting the label and tariffs leaves _dataRef
                        // unchanged. A row whose code is not in the reference table is skipped.
                        acteV4 = ActesTableBaseCCAM.getDataActeRefFromCode(acteV3.DepassementCMU.CodeCCAM);
                        if(acteV4 != null)
                        {
                            acteV4.Libelle = acteV3.NomActeParam;
                            double d = 0;
                            // Amounts go through their text form. If a value does not parse, the
                            // tariff keeps whatever the reference copy held.
                            if (double.TryParse(acteV3.MontantAdulte.ToString(), out d))
                            {
                                acteV4.TarifStandard = d;
                            }
                            if (double.TryParse(acteV3.DepassementCMU.MontantAdulteCMU.ToString(), out d))
                            {
                                acteV4.TarifCMU = d;
                            }
                            acteV4.RefActe = acteV3.CodeActeParam;
                            res.Add(acteV4);
                        }
                    }
                }
                // This is written on every non-null result, including an empty string, which
                // clears earlier missing codes.
                DataAccess.MissingCCAMCodes = msgCodes.ToString();
            }
            else
            {
                res = null;
            }
            // The exception path skips this call; RefreshData's catch disposes instead.
            CaldelixNetDALManager.DisposeBtrieve();
            return res;
        }
        #endregion
    }
}
