/*
 * Static entry point for the bridge act data, backed by a single CyvelixV3DataFactory provider. It
 * holds the cabinet number and CMU flag that the provider reads while loading. The provider writes
 * the list of missing CCAM codes back into MissingCCAMCodes, and a change to a non-empty value is
 * broadcast through the MvvmLight Messenger. RefreshData first sends the "OK" token, then reloads,
 * with bRefresh set so that a repeated missing-codes text is sent again.
 */
using BridgeToolDAL.DataFactory;
using BridgeToolDAL.Interfaces;
using BridgeToolDAL.Resources;
using BridgeToolModel;
using GalaSoft.MvvmLight.Messaging;
using Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridgeToolDAL
{
    public static class DataAccess
    {
        #region Constantes
        public const string ccam_error_code_name = "MISSING_CCAM_CODES_ERROR";
        public const string ccam_ok_code_name = "CCAM_CODES_ERROR_OK";
        #endregion

        #region Variables
        private static IDataProvider prov = new CyvelixV3DataFactory();
        private static bool bRefresh = false;
        private static string missingCodes = "";
        #endregion

        #region Propriétés et méthodes publiques et statiques
        public static bool PatientCMU { get; set; } = false;
        
        public static string MissingCCAMCodes 
        {
            get { return missingCodes; }
            set
            {
                // A new value, or any value written while RefreshData is running, is applied;
                // outside a refresh, writing the same text again is ignored.
                if (string.Compare(value, missingCodes) != 0 || bRefresh)
                {
                    // An empty string clears the stored codes without sending a message or
                    // logging.
                    if(string.Compare(value, "") != 0)
                    {
                        Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>(null, value, ccam_error_code_name));
                        Log.Logger.Information("BridgeToolDAL - Les codes CCAM suivants n'ont pas été trouvés dans la base de Cyvelix : " + value);
                    }
                    missingCodes = value;
                }
            }
        }

        public static ushort NumCabinet { get; set; }

        public static int RefreshData()
        {
            // The provider sets MissingCCAMCodes during its reload, so this flag must be on before
            // prov.RefreshData and off only after it returns.
            bRefresh = true;
            Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>(null, "", ccam_ok_code_name));
            int res = prov.RefreshData();
            bRefresh = false;
            return res;
        }

        public static List<ActeElementCCAM> DataActes
        {
            get { return prov.GetData(); }
        }

        public static List<ActeElementCCAM> GetActesFromCode(string codeCCAM)
        {
            // Both sides are lowered, so "hbld033" matches HBLD033. DataActes goes back to the
            // provider on every call, which loads only when it has no list yet.
            return DataActes.Where(acte => string.Compare(acte.CodeCCAM.ToLowerInvariant(), codeCCAM.ToLowerInvariant()) == 0).ToList(); 
        }
        #endregion
    }
}
