/*
 * Reads and rewrites FSP records kept in a per-cabinet Btrieve data file, converting between the
 * interop struct and the FspV3 entity. Each single-record operation builds the file path from a
 * cabinet number, opens the file, works through key 0, and closes the file before it returns or
 * throws, so no handle stays open between calls. GetFsp fetches one record by number, GetAllFsp
 * converts every record of a cabinet, and Update finds the stored record by number before
 * overwriting it. Failures are logged through the optional logger and raised as exceptions mapped
 * from the Btrieve status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using CaldelixNetDAL.CaldelixNetException;

using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;

using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Repository
{
    public partial class FspRepository : IGenericDataRepository<FspV3>
    {
        /// <summary>
        /// The logger of the other modules to use.
        /// </summary>
        private readonly ILogManager _logger = null;



        /// <summary> /!\ Use this constructor of this class only if a new transaction is necessary.</summary>
        internal FspRepository(ILogManager logger = null)
        {
            _logger = logger;
        }



        /// <summary>
        /// The by-reference overload receives this method's own parameter variable, so if it
        /// reassigns that reference, the caller's variable does not change.
        /// </summary>
        public bool Add(FspV3 item)
        {
            return Add(ref item);
        }



        public bool Update(FspV3 item)
        {
            return updateFsp(item);
        }



        public FspV3 GetFsp(int numCab, int numFsp)
        {
            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;

            // The cabinet number fills the path format, so cabinet 3 and cabinet 4 use separate
            // data files.
            string fspPath = string.Format(CaldelixNetDALManager.FILE_FICHIER_FSP_DAT, numCab);

            CaldelixFileBase<InteropBtrieve.caldelixFsp> objFile = new CaldelixFileBase<InteropBtrieve.caldelixFsp>(fspPath, _logger);
            // Open reports a status code rather than throwing; on failure nothing was opened, so
            // the method throws without calling Close.
            short open = (short)objFile.Open();
            if (open != (int)CaldelixErrorEnum.OP_OK)
            {
                this._logger?.Error("Erreur GetFsp: Open file " + fspPath);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)open, "Erreur GetFsp: Open file " + fspPath);
            }

            InteropBtrieve.caldelixFsp fspCaldelix = new InteropBtrieve.caldelixFsp();
            // GetEqual on key 0 returns only the record whose key matches numFsp,
            // so an absent number yields a not-found error.
            successOpen = objFile.Index(CaldelixOperationEnum.GetEqual, 0, ref fspCaldelix, numFsp);
            if (successOpen != CaldelixErrorEnum.OP_OK)
            {
                this._logger?.Error("Erreur GetFsp: FSP non trouvé. " + successOpen);
                // There is no finally block here, so the file is closed by hand on every exit
                // path, including this error path.
                objFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "Erreur GetFsp: FSP non trouvé. " + successOpen);
            }

            objFile.Close();

            return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixFsp, FspV3>(fspCaldelix);
        }



        public List<FspV3> GetAllFsp(int numCab)
        {
            // The whole-file read goes through the shared manager helper, which receives only the
            // path and not this repository's logger.
            return CaldelixHelper.ListeConversionCaldelixToNet<InteropBtrieve.caldelixFsp, FspV3>(CaldelixNetManager.GetAllRecords<InteropBtrieve.caldelixFsp>(string.Format(CaldelixNetDALManager.FILE_FICHIER_FSP_DAT, numCab)));
        }



        private bool updateFsp(FspV3 fsp)
        {
            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;

            // Conversion Caldelix
            InteropBtrieve.caldelixFsp fspCaldelix = CaldelixHelper.ConversionNetToCaldelix<FspV3, InteropBtrieve.caldelixFsp>(fsp);
            // A converted record with a number of zero or less counts as a failed conversion; for
            // example, an entity numbered 0 is rejected before any file is opened.
            if (fspCaldelix.Numero <= 0)
            {
                this._logger?.Error("Erreur sur UpdateFsp: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur UpdateFsp: echec ConversionNetToCaldelix");
            }

            // Ouvrir le fichier fsp
            string fspPath = string.Format(CaldelixNetDALManager.FILE_FICHIER_FSP_DAT, fsp.Cabinet);
            CaldelixFileBase<InteropBtrieve.caldelixFsp> objFile = new CaldelixFileBase<InteropBtrieve.caldelixFsp>(fspPath, _logger);
            short open = (short)objFile.Open();
            if (open != (int)CaldelixErrorEnum.OP_OK)
            {
                this._logger?.Error("Erreur UpdateFsp: Open file " + fspPath);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)open, "Erreur UpdateFsp: Open file " + fspPath);
            }

            InteropBtrieve.caldelixFsp fspCaldelixTmp = new InteropBtrieve.caldelixFsp();
            // This read goes into a scratch struct so that fspCaldelix keeps the new values; its
            // purpose is to set the current record position, which a Btrieve update acts on.
            successOpen = objFile.Index(CaldelixOperationEnum.GetEqual, 0, ref fspCaldelixTmp, fsp.Numero);
            if (successOpen != CaldelixErrorEnum.OP_OK)
            {
                this._logger?.Error("Erreur UpdateFsp: FSP non trouvé. " + successOpen);
                objFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "Erreur UpdateFsp: FSP non trouvé. " + successOpen);
            }

            // The whole marshalled struct is written, so every field of the stored record is
            // replaced by the converted entity.
            successOpen = objFile.Index(CaldelixOperationEnum.Update, 0, Marshal.SizeOf(fspCaldelix), ref fspCaldelix, fsp.Numero);
            if (successOpen != CaldelixErrorEnum.OP_OK)
            {
                this._logger?.Error("Erreur UpdateFsp: update failed. " + successOpen);
                objFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "Erreur UpdateFsp: update failed. " + successOpen);
            }

            objFile.Close();

            // Every failure throws, so callers get true on success and never see false.
            return true;
        }
    }
}
