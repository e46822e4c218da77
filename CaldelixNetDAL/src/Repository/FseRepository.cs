/*
 * Reads and rewrites FSE records kept in a Btrieve file for each cabinet. The file name is built
 * by formatting FILE_FICHIER_FSE_DAT with the cabinet number. Each operation opens its own
 * CaldelixFileBase handle, runs one or two keyed operations on key 0, and closes the handle before
 * returning or throwing, so no file state carries over between calls. Records pass between the
 * interop caldelixFSE struct and FseV3 through CaldelixHelper conversions. Failures are logged and
 * then raised as exceptions from GetCaldelixNetException, which carry the Btrieve status.
 */
using System;
using System.Collections.Generic;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Repository
{
    public partial class FseRepository: IGenericDataRepository<FseV3>
    {
        /// <summary>
        /// May be null: every log call uses ?., so a missing logger only turns logging off and
        /// never causes a failure.
        /// </summary>
        private readonly ILogManager _logger;

        internal FseRepository(ILogManager logger = null)
        {
            _logger = logger;
        }

        public bool Add(FseV3 item)
        {
            // Forwards to the by-reference Add overload on this same class.
            return Add(ref item);
        }

        public bool Update(FseV3 item)
        {
            // Delegates to updateFse, which throws on any failure instead of returning false, so
            // this only ever returns true.
            return updateFse(item);
        }

        public List<FseV3> GetAllFse(int numCab)
        {
            // Reads the whole FSE file of the given cabinet in one call. Cabinet 3, for example,
            // gives the file name formed from FILE_FICHIER_FSE_DAT with 3.
            var ltFses = CaldelixNetManager.GetAllRecords<InteropBtrieve.caldelixFSE>(string.Format(CaldelixNetDALManager.FILE_FICHIER_FSE_DAT, numCab));
            // A null result becomes an empty list, so callers never receive null from this method.
            return ltFses==null ? new List<FseV3>() : CaldelixHelper.ListeConversionCaldelixToNet<InteropBtrieve.caldelixFSE, FseV3>(ltFses);
        }

        public FseV3 GetFse(int numCab, int numFse)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixFSE recordFse = new InteropBtrieve.caldelixFSE();
            
            // The file is per cabinet, so numCab picks the file and is also passed as the second
            // key part below.
            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixFSE>(string.Format(CaldelixNetDALManager.FILE_FICHIER_FSE_DAT, numCab), _logger);
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur GetFse: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_FSE_DAT, numCab));
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur GetFse: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_FSE_DAT, numCab));
            }
            
            // get FSE
            stat = caldelixFile.Index(CaldelixOperationEnum.GetGreaterEqual, 0, ref recordFse, numFse, (short)numCab, 0);
            // GetGreaterEqual on key 0 with (numFse, numCab, 0) returns the first record at or
            // after that key. Success alone therefore doesn't prove the requested FSE exists.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur GetFse: FSE non trouvé. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur GetFse: FSE non trouvé. " + stat.ToString());
            }
            // When GetGreaterEqual lands past the requested number, the FSE is absent. For
            // example, asking for 42 in a file holding 40 and 45 lands on 45, and KeyNotFound is
            // thrown. The file is closed before each throw so the handle isn't left open.
            if (recordFse.NumFSE != numFse)
            {
                _logger?.Error("Erreur GetFse: FSE non trouvé. " + numFse.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(CaldelixErrorEnum.KeyNotFound, "Erreur GetFse: FSE non trouvé. " + numFse.ToString());
            }
            
            caldelixFile.Close();
            return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixFSE, FseV3>(recordFse);
        }

        private bool updateFse(FseV3 fse)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixFSE recordFse = CaldelixHelper.ConversionNetToCaldelix<FseV3,InteropBtrieve.caldelixFSE>(fse);

            // A NumFSE of zero or below after conversion is treated as a failed conversion. It is
            // rejected before the file is opened.
            if (recordFse.NumFSE <= 0)
            {
                _logger?.Error("Erreur sur UpdateFse: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur UpdateFse: echec ConversionNetToCaldelix");
            }
            
            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixFSE>(string.Format(CaldelixNetDALManager.FILE_FICHIER_FSE_DAT,fse.Cabinet), _logger);
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur UpdateFse: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_FSE_DAT,fse.Cabinet));
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur UpdateFse: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_FSE_DAT,fse.Cabinet));
            }
            
            InteropBtrieve.caldelixFSE recordFse2 = new InteropBtrieve.caldelixFSE();
            // check fse exist
            stat = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref recordFse2, fse.NumeroFSE, fse.Cabinet, fse.NombreEmission);
            // GetEqual with the full three-part key (NumeroFSE, Cabinet, NombreEmission) confirms
            // the record exists and positions the file on it for the update. It reads into the
            // separate recordFse2, so recordFse keeps the new values to write.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur UpdateFse: FSE non trouvé. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur UpdateFse: FSE non trouvé. " + stat.ToString());
            }
            // update fse
            stat = caldelixFile.Index(CaldelixOperationEnum.Update, 0, System.Runtime.InteropServices.Marshal.SizeOf(recordFse), ref recordFse, fse.NumeroFSE, fse.Cabinet, fse.NombreEmission);
            // The update passes Marshal.SizeOf of the struct as the data length, so the whole
            // converted record replaces the stored one under the same key.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur UpdateFse: update failed. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur UpdateFse: update failed. " + stat.ToString());
            }
            
            caldelixFile.Close();
            return true;
        }

    }
}
