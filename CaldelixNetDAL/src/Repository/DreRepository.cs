/*
 * Reads and updates DRE records held in Btrieve files, with one file per cabinet whose path comes
 * from formatting FILE_FICHIER_DRE_DAT with a cabinet number. GetAllDre loads every record of a
 * cabinet file and converts the whole list to DreV3. updateDre converts a DreV3 to its caldelixDRE
 * struct and opens the cabinet's file. It then locates the record on key 0 with NumeroFSE, Cabinet
 * and NombreEmission and rewrites it. Failures are logged and thrown as exceptions rather than
 * returned as false.
 */
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;

namespace CaldelixNetDAL.Repository
{
    public partial class DreRepository : IGenericDataRepository<DreV3>
    {
        /// <summary>
        /// Le logger utilisé dans cette classe
        /// </summary>
        private readonly ILogManager _logger;

        /// <summary>
        /// Instancie un nouvel objet <see cref="DreRepository"/>
        /// </summary>
        /// <param name="logger">Logger à utiliser.</param>
        internal DreRepository(ILogManager logger = null)
        {
            // The logger may be null; every log call below uses ?. so logging is simply skipped.
            _logger = logger;          
        }

        #region Méthodes publiques

        #region CRUD

        public bool Add(DreV3 item)
        {
            // The by-ref overload receives a local copy of the reference, so reassignments it
            // makes never reach this caller.
            return Add(ref item);
        }

        public bool Update(DreV3 item)
        {
            // Returns true or throws, never false.
            return updateDre(item);
        }
        #endregion

        public System.Collections.Generic.List<PeltaTro.EntitiesV3.DreV3> GetAllDre(int numCab)
        {
            // The cabinet number fills the placeholder in the file path, so each cabinet's DREs
            // come from a separate file.
            var result = CaldelixNetLib.CaldelixNetManager.GetAllRecords<CaldelixNetLib.Interop.InteropBtrieve.caldelixDRE>(string.Format(CaldelixNetDALManager.FILE_FICHIER_DRE_DAT, numCab));

            // A null result becomes an empty list, so callers never receive null.
            return result == null ? new List<PeltaTro.EntitiesV3.DreV3>() : CaldelixNetLib.Converter.CaldelixHelper.ListeConversionCaldelixToNet<CaldelixNetLib.Interop.InteropBtrieve.caldelixDRE, PeltaTro.EntitiesV3.DreV3>(result);
        }

        #endregion

        #region Méthodes privées

        /// <summary>
        /// Mets à jour un enregistrement dans le fichier btrieve
        /// </summary>
        /// <param name="dre"></param>
        /// <returns>True: succes</returns>
        bool updateDre(PeltaTro.EntitiesV3.DreV3 dre)
        {
            CaldelixNetLib.Btrieve.CaldelixErrorEnum errorCode = CaldelixNetLib.Btrieve.CaldelixErrorEnum.NoError;

            var caldelixDre = CaldelixNetLib.Converter.CaldelixHelper.ConversionNetToCaldelix<PeltaTro.EntitiesV3.DreV3, CaldelixNetLib.Interop.InteropBtrieve.caldelixDRE>(dre);

            // A NumFSE of zero or less is treated as a failed conversion, and the exception is
            // thrown before any file is opened.
            if (caldelixDre.NumFSE <= 0)
            {
                _logger?.Error("Erreur sur updateDre: echec ConversionNetToCaldelix");
                throw new CaldelixNetDAL.CaldelixNetException.ConversionNetToCaldelixException("Erreur sur updateDre: echec ConversionNetToCaldelix");
            }

            // The file is chosen by dre.Cabinet, so a record can only be updated in its own
            // cabinet's file.
            var caldelixFile = new CaldelixNetLib.Btrieve.CaldelixFileBase<CaldelixNetLib.Interop.InteropBtrieve.caldelixDRE>(string.Format(CaldelixNetDALManager.FILE_FICHIER_DRE_DAT, dre.Cabinet), _logger);
            var resOpen = caldelixFile.Open();
            if (resOpen != (short)CaldelixNetLib.Btrieve.CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateDre: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_DRE_DAT, dre.Cabinet));
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixNetLib.Btrieve.CaldelixErrorEnum)resOpen, "Erreur updateDre: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_DRE_DAT, dre.Cabinet));
            }

            //on recherche le dre blindé via la clé 0
            var caldelixDrePourRecherche = new CaldelixNetLib.Interop.InteropBtrieve.caldelixDRE();//on crée un dre vide pour la recherche
            // The search fills a separate empty struct so that caldelixDre, which holds the new
            // values, is not overwritten. A missing record is reported before any update is
            // attempted.
            errorCode = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref caldelixDrePourRecherche, dre.NumeroFSE,dre.Cabinet,dre.NombreEmission);

            if (errorCode != CaldelixNetLib.Btrieve.CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateDre: DRE non trouvé. " + errorCode.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(errorCode, "Erreur updateDre: DRE non trouvé. " + errorCode.ToString());
            }

            // The record length passed is the unmanaged size of the caldelixDRE struct. The key
            // values are the same three used for the search.
            errorCode = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Update, 0, System.Runtime.InteropServices.Marshal.SizeOf(caldelixDre), ref caldelixDre, dre.NumeroFSE, dre.Cabinet, dre.NombreEmission);

            if (errorCode != CaldelixNetLib.Btrieve.CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateDre: update failed. " + errorCode.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(errorCode, "Erreur updateDre: update failed. " + errorCode.ToString());
            }
            // Every failure path above also closes the file before throwing.
            caldelixFile.Close();
            return true;
        }

        #endregion
    }
}
