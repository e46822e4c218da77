/*
 * Keeps care records split across two Btrieve files: FILE_SOINS_DAT holds the Soin1 part and
 * FILE_SOINS2_DAT the Soin2 part, linked by date and care number. Adding writes the first file,
 * where the care number is assigned, then copies that number into Soin2 before writing the second
 * file, so the order matters. Reads walk the first file by patient on key 2 and fetch each Soin2
 * by (date, number). The private writers throw on failure, while Remove and Update catch
 * CaldelixNetException and return false.
 */
using System;
using System.Collections.Generic;
using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Each private method opens and closes its own file handle, so the only state kept across
    /// calls is the logger.
    /// </summary>
    public class SoinRepository: IGenericDataRepository<SoinV3>
    {
        private readonly ILogManager _logger;

        internal SoinRepository(ILogManager logger = null)
        {
            _logger = logger;
            // Runs on every construction and opens FILE_SOINS_DAT immediately. Its result is
            // ignored, so a failure shows only in the log.
            createIndexSoin();
        }

        public List<SoinV3> GetSoinsByPatientId(uint idPatient)
        {
            return getSoinsByPatientID(idPatient);
        }
        
        public bool Add(SoinV3 item)
        {
            return Add(ref item);
        }

        /// <summary>
        /// On success, item.Soin1 and item.Soin2 carry the care number assigned by addSoin.
        /// </summary>
        public bool Add(ref SoinV3 item)
        {
             return addSoin(ref item);
        }

        /// <summary>
        /// Deletes from FILE_SOINS_DAT first. If that fails, it returns false without touching
        /// FILE_SOINS2_DAT. If the first deletion succeeds and the second fails, it also returns
        /// false and the first deletion stays in place.
        /// </summary>
        public bool Remove(SoinV3 item)
        {
            bool bReturn = true;
            try
            {
                removeSoin(item);
            }
            catch (CaldelixNetException.CaldelixNetException e)
            {
                _logger?.Error(e.Message,e);
                bReturn = false;
                return bReturn;
            }

            try
            {
                removeSoin2(item);
            }
            catch (CaldelixNetException.CaldelixNetException e)
            {
                _logger?.Error(e.Message,e);
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Unlike Remove, both updates are always attempted. The result is false if either one
        /// raised a CaldelixNetException.
        /// </summary>
        public bool Update(SoinV3 item)
        {
            bool bReturn = true;
            try
            {
                updateSoin(item);
            }
            catch (CaldelixNetException.CaldelixNetException e)
            {
                _logger?.Error(e.Message,e);
                bReturn = false;
            }

            try
            {
                updateSoin2(item);
            }
            catch (CaldelixNetException.CaldelixNetException e)
            {
                _logger?.Error(e.Message,e);
                bReturn = false;
            }
            return bReturn;
        }

        public int GetNumberRecords()
        {
            // Counts the records of FILE_SOINS_DAT through CaldelixNetManager.
            var numberRecord = CaldelixNetManager.GetNumberRecords(CaldelixNetDALManager.FILE_SOINS_DAT);
            return numberRecord;
        }

        /// <summary>
        /// Opens FILE_SOINS_DAT with the file-spec struct only to read its key layout through
        /// GetFileInfo. It adds a three-segment key numbered 2 when that key isn't already
        /// described.
        /// </summary>
        private bool createIndexSoin()
        {
            var fileSpec = new InteropBtrieve.caldelixFileSpec();
            var file = new CaldelixFileBase<InteropBtrieve.caldelixFileSpec>(CaldelixNetDALManager.FILE_SOINS_DAT, _logger);
            // open file
            var sReturn = (short)file.Open(0);
            if (sReturn == BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                // get the file spec
                if (file.Index(CaldelixOperationEnum.GetFileInfo, ref fileSpec) != CaldelixErrorEnum.NoError)
                {
                    // Forces the method's result to false when the file information can't be read.
                    sReturn = -1;
                }
                else
                {
                    // The key is taken as present when the fifth key descriptor, arKeys[4],
                    // already carries key number 2.
                    if (fileSpec.arKeys[4].NumKey == 2)
                    {
                        _logger?.Info("Le nouvel index existe deja.");
                    }
                    else
                    {
                        _logger?.Info("Absence du nouvel index.");

                        // add index to file if not exist
                        var keySpec = new InteropBtrieve.caldelixKey[3];
                        // Three 4-byte segments at positions 7, 11 and 91, all tagged key number
                        // 2. The three parts match the (client, date, numSoin) values the other
                        // methods pass when they use key 2.
                        keySpec[0].Position = 7;
                        keySpec[0].Length = 4;
                        keySpec[0].Type = 14;
                        keySpec[0].IndexFlag = 279;
                        keySpec[0].NumKey = 2;
                        
                        keySpec[1].Position = 11;
                        keySpec[1].Length = 4;
                        keySpec[1].Type = 14;
                        keySpec[1].IndexFlag = 279;
                        keySpec[1].NumKey = 2;
                        
                        keySpec[2].Position = 91;
                        keySpec[2].Length = 4;
                        keySpec[2].Type = 14;
                        keySpec[2].IndexFlag = 263;
                        keySpec[2].NumKey = 2;
                                            
                        // If the creation fails, it is only logged. The method still returns true
                        // because sReturn stays at the success code.
                        var errStatus = file.CreateIndex(keySpec);
                        if (errStatus == CaldelixErrorEnum.NoError)
                        {
                            _logger?.Info("Creation de l'index réussie.");
                        }
                        else
                        {
                            _logger?.Error($"Creation de l'index à échouée, erreur: {errStatus}");
                        }
                    }
                    file.Close();
                }
            }
            // True only when the file opened and its information was read, whatever the index
            // creation did.
            return (sReturn == BtrieveConstants.STATUS_CODE_NO_ERROR);
        }
        
        /// <summary>
        /// Lists a patient's care records in key-2 order, pairing each with its Soin2 part. The
        /// result is an empty list when there are none, and null on an open failure or any
        /// exception.
        /// </summary>
        private List<SoinV3> getSoinsByPatientID(uint idPatient)
        {
            List<SoinV3> ltSoins = new List<SoinV3>();
            bool bOpen = false;
            CaldelixFileBase<InteropBtrieve.caldelixSoinsData> caldelixFile = null;
            try
            {
                CaldelixErrorEnum stat = 0;
                
                InteropBtrieve.caldelixSoinsData recordSoin = new InteropBtrieve.caldelixSoinsData();
                
                caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoinsData>(CaldelixNetDALManager.FILE_SOINS_DAT, _logger);
                
                // open input file
                short sReturn = (short)caldelixFile.Open(0);
                if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
                {
                    _logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_SOINS_DAT);
                    return null;
                }

                // Set only after a successful open, so the finally block closes only a handle that
                // is really open.
                bOpen = true;
                do
                {
                    // The search key is rebuilt from the last record read. The struct starts
                    // zeroed, so the first key is (idPatient, 0, 0), and each GetGreater returns
                    // the entry after the previous one's (date, numSoin). For example, with
                    // (5,D,0), (5,D,1), (6,E,0), patient 5 yields two records, and reaching client
                    // 6 ends the loop.
                    stat = caldelixFile.Index(CaldelixOperationEnum.GetGreater, 2, ref recordSoin, idPatient, recordSoin.date, recordSoin.numSoin);
                    // The record is only added when the read succeeded and landed on this patient.
                    if (stat == CaldelixErrorEnum.NoError && recordSoin.client == idPatient)
                    {
                        var soin = new SoinV3();
                        soin.Soin1 = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSoinsData, Soin1V3>(recordSoin);
                        // Soin2 is looked up only when Soin1 converted. Otherwise the pair is
                        // still added, with neither part set.
                        if(soin.Soin1!=null)
                            soin.Soin2 = getSoin2(soin.Soin1.DateDuSoin, soin.Soin1.NumeroSoin);
                        ltSoins.Add(soin);
                    }
                } while (stat == CaldelixErrorEnum.NoError && recordSoin.client == idPatient);
                
                // Returned even when empty. Only the open failure and the catch block return null.
                return ltSoins;
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur sur getSoinsByPatientID", e);
                return null;
            }
            finally
            {
                if(bOpen)
                    caldelixFile.Close();
            }
        }

        /// <summary>
        /// Opens and closes FILE_SOINS2_DAT on every call, so listing n care records costs n extra
        /// open/close pairs. It returns null when the open fails or an exception is raised.
        /// </summary>
        private Soin2V3 getSoin2(DateTime dateSoin, uint numSoin)
        {
            try
            {
                InteropBtrieve.caldelixSoins2Data record = new InteropBtrieve.caldelixSoins2Data();
                
                var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoins2Data>(CaldelixNetDALManager.FILE_SOINS2_DAT, _logger);
                // open input file
                short sReturn = (short)caldelixFile.Open(0);
                if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
                {
                    _logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_SOINS2_DAT);
                    return null;
                }

                // get the record
                caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref record, dateSoin, numSoin);
                caldelixFile.Close();
                // Converts whatever the GetEqual read left in record into the Soin2V3 result.
                return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSoins2Data, Soin2V3>(record);
                
            }catch (Exception e)
            {
                _logger?.Error("Erreur sur getSoin2", e);
                return null;
            }
        }
        
        /// <summary>
        /// Assigns the next care number for the record's date and inserts Soin1 into
        /// FILE_SOINS_DAT. It then closes that file and writes Soin2 through addSoin2. Any failure
        /// throws, closing the open file first.
        /// </summary>
        private bool addSoin(ref SoinV3 soin)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixSoinsData recordSoin = CaldelixHelper.ConversionNetToCaldelix<Soin1V3,InteropBtrieve.caldelixSoinsData>(soin.Soin1);
            
            if (string.IsNullOrEmpty(recordSoin.client.ToString()))
            {
                _logger?.Error("Erreur sur addSoin: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur addSoin: echec ConversionNetToCaldelix");
            }
            
            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoinsData>(CaldelixNetDALManager.FILE_SOINS_DAT, _logger);
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur addSoin: Open file " + CaldelixNetDALManager.FILE_SOINS_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur addSoin: Open file " + CaldelixNetDALManager.FILE_SOINS_DAT);
            }
            
            // Recupération du numero de soin trié
            InteropBtrieve.caldelixSoinsData recordSoin1 = new InteropBtrieve.caldelixSoinsData();
            // Probe key (date, 0xffff), used below to find the highest care number already used on
            // this date.
            recordSoin1.date = recordSoin.date;
            recordSoin1.numSoin = 0xffff;
           
            // GetLessEqual on key 1 (date, numSoin) returns the last entry at or below the probe.
            // That is either the highest number on the same date or an entry from an earlier date.
            stat = caldelixFile.Index(CaldelixOperationEnum.GetLessEqual, 1, ref recordSoin1, recordSoin1.date, recordSoin1.numSoin);
            
            // No entry at or below the probe means the file holds nothing up to this date. The new
            // care gets number 0 and the status is reset so the insert can go ahead.
            if (stat == CaldelixErrorEnum.EndOfFile || stat == CaldelixErrorEnum.KeyValueNotFound)
            {
                recordSoin.numSoin = 0;
                stat = CaldelixErrorEnum.NoError;
            }
            else if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error($"Erreur addSoin: erreur lecture dernier numero de soin à la date {recordSoin.date} : {stat.ToString()}");
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, $"Erreur addSoin: erreur lecture dernier numero de soin à la date {recordSoin.date} : {stat.ToString()}");
            }
            else
            {
                // An entry from an earlier date means this is the date's first care, numbered 0.
                // An entry on the same date numbered 2, for example, gives the new care number 3.
                if (recordSoin.date != recordSoin1.date)
                {
                    recordSoin.numSoin = 0;
                }
                else
                {
                    recordSoin.numSoin = recordSoin1.numSoin + 1;
                }
            }

            // Inserts the converted Soin1 with the computed care number.
            stat = caldelixFile.Index(CaldelixOperationEnum.Insert,  ref recordSoin);
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur addSoin: insertion failed. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur addSoin: insertion failed. " + stat.ToString());
            }

            caldelixFile.Close();
            // The assigned number is copied into both parts, so Soin2 is stored under the same
            // (date, number) pair. soin.Soin2 must be non-null at this point.
            soin.Soin1.NumeroSoin = recordSoin.numSoin;
            soin.Soin2.NumeroSoin = recordSoin.numSoin;
            
            // Runs after FILE_SOINS_DAT is closed. A failure here throws, but the Soin1 insert
            // stays in place.
            return addSoin2(soin);
        }
        
        /// <summary>
        /// Writes Soin2 into FILE_SOINS2_DAT: it inserts when no record has its (Date, numSoin) key
        /// and replaces it when one does.
        /// </summary>
        private bool addSoin2(SoinV3 soin)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixSoins2Data recordSoin2 = CaldelixHelper.ConversionNetToCaldelix<Soin2V3,InteropBtrieve.caldelixSoins2Data>(soin.Soin2);
            
            if (string.IsNullOrEmpty(recordSoin2.Date.ToString()))
            {
                _logger?.Error("Erreur sur addSoin2: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur addPatient2: echec ConversionNetToCaldelix");
            }

            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoins2Data>(CaldelixNetDALManager.FILE_SOINS2_DAT, _logger);
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur addSoin2: Open file " + CaldelixNetDALManager.FILE_SOINS2_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur addSoin2: Open file " + CaldelixNetDALManager.FILE_SOINS2_DAT);
            }
            // Verification de l'existance de la soin2 pour savoir s'il faut une insertion ou une update
            InteropBtrieve.caldelixSoins2Data recordSoin2Existant = new InteropBtrieve.caldelixSoins2Data();
            stat = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref recordSoin2Existant, recordSoin2.Date, recordSoin2.numSoin);
            // KeyValueNotFound leads to an insert. NoError has already positioned the file on the
            // existing record for the update. Any other status is left as is and reported as a
            // failure below.
            if (stat == CaldelixErrorEnum.KeyValueNotFound)
            {
                stat = caldelixFile.Index(CaldelixOperationEnum.Insert,  ref recordSoin2);
            }
            else if (stat == CaldelixErrorEnum.NoError)
            {
                stat = caldelixFile.Index(CaldelixOperationEnum.Update,  ref recordSoin2);
            }
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur addSoin2: insertion failed. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur addSoin2: insertion failed. " + stat.ToString());
            }
            
            caldelixFile.Close();
            return true;
        }
        
        /// <summary>
        /// Replaces the stored Soin1 whose key-2 values (client, date, numSoin) match the converted
        /// record. If any of those three values changes, no record matches and a not-found
        /// exception is thrown.
        /// </summary>
        private bool updateSoin(SoinV3 soin)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixSoinsData recordSoin = CaldelixHelper.ConversionNetToCaldelix<Soin1V3,InteropBtrieve.caldelixSoinsData>(soin.Soin1);

            if (string.IsNullOrEmpty(recordSoin.client.ToString()))
            {
                _logger?.Error("Erreur sur updateSoin: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur updateSoin: echec ConversionNetToCaldelix");
            }
            
            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoinsData>(CaldelixNetDALManager.FILE_SOINS_DAT, _logger);
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur updateSoin: Open file " + CaldelixNetDALManager.FILE_SOINS_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur updateSoin: Open file " + CaldelixNetDALManager.FILE_SOINS_DAT);
            }
            
            InteropBtrieve.caldelixSoinsData recordSoin2 = new InteropBtrieve.caldelixSoinsData();
            
            // Update du soin
            // check soin busy
            stat = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 2, ref recordSoin2, recordSoin.client, recordSoin.date, recordSoin.numSoin);
            
            // GetEqual reads into the separate recordSoin2 to confirm the record exists and to
            // position the file on it. recordSoin keeps the new values for the update.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateSoin: soin non trouvé. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur updateSoin: soin non trouvé. " + stat.ToString());
            }

            // update soin
            stat = caldelixFile.Index(CaldelixOperationEnum.Update, 2, ref recordSoin, recordSoin.client, recordSoin.date, recordSoin.numSoin);
            // Checks the status of the update that wrote recordSoin over the positioned record,
            // and throws with the file closed if it failed.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateSoin: update failed. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur updateSoin: update failed. " + stat.ToString());
            }
            
            caldelixFile.Close();
            return true;
        }
        
        /// <summary>
        /// Same check-then-update sequence as updateSoin, applied to FILE_SOINS2_DAT on key 0
        /// (Date, numSoin).
        /// </summary>
        private bool updateSoin2(SoinV3 soin)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixSoins2Data recordSoin = CaldelixHelper.ConversionNetToCaldelix<Soin2V3,InteropBtrieve.caldelixSoins2Data>(soin.Soin2);

            if (string.IsNullOrEmpty(recordSoin.Date.ToString()))
            {
                _logger?.Error("Erreur sur updateSoin2: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur updateSoin2: echec ConversionNetToCaldelix");
            }
            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoins2Data>(CaldelixNetDALManager.FILE_SOINS2_DAT, _logger);
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur updateSoin2: Open file " + CaldelixNetDALManager.FILE_SOINS2_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur updateSoin2: Open file " + CaldelixNetDALManager.FILE_SOINS2_DAT);
            }
            
            InteropBtrieve.caldelixSoins2Data recordSoin2 = new InteropBtrieve.caldelixSoins2Data();
            
            // Update du soin2
            // check soin busy
            stat = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref recordSoin2, recordSoin.Date, recordSoin.numSoin);
            
            // A missing (Date, numSoin) record throws here, so this never inserts. Only addSoin2
            // creates Soin2 records.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateSoin2: soin non trouvé. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur updateSoin2: soin non trouvé. " + stat.ToString());
            }

            // update soin
            stat = caldelixFile.Index(CaldelixOperationEnum.Update, 0, ref recordSoin);
            // The update is issued without key values and relies on the position set by the
            // GetEqual above.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateSoin2: update failed. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur updateSoin2: update failed. " + stat.ToString());
            }
            
            caldelixFile.Close();
            return true;
        }
        
        /// <summary>
        /// Deletes the Soin1 identified by its key-2 values (client, date, numSoin). It throws when
        /// the record is missing or the delete fails.
        /// </summary>
        private bool removeSoin(SoinV3 soin)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixSoinsData record = CaldelixHelper.ConversionNetToCaldelix<Soin1V3,InteropBtrieve.caldelixSoinsData>(soin.Soin1);

            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoinsData>(CaldelixNetDALManager.FILE_SOINS_DAT, _logger);
            
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur removeSoin: Open file " + CaldelixNetDALManager.FILE_SOINS_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur removeSoin: Open file " + CaldelixNetDALManager.FILE_SOINS_DAT);
            }
            // check soin busy
            stat = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 2, ref record, record.client, record.date, record.numSoin);
            // The GetEqual read overwrites record with the stored data and positions the file on
            // it, so the Delete below removes exactly that record.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur removeSoin: soin à supprimer non trouvé. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur removeSoin: soin à supprimer non trouvé. " + stat.ToString());
            }
            
            stat = caldelixFile.Index(CaldelixOperationEnum.Delete, 2, ref record, record.client, record.date, record.numSoin);
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur removeSoin: suppression failed. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur removeSoin: patient à supprimer failed. " + stat.ToString());
            }   
            // Reached only after a successful delete. The handle is closed here, as on every error
            // path.
            caldelixFile.Close();
            return true;
        }
        
        /// <summary>
        /// Deletes the Soin2 identified by key 0 (Date, numSoin), using the same read-then-delete
        /// sequence as removeSoin.
        /// </summary>
        private bool removeSoin2(SoinV3 soin)
        {
            CaldelixErrorEnum stat = 0;
            InteropBtrieve.caldelixSoins2Data record = CaldelixHelper.ConversionNetToCaldelix<Soin2V3,InteropBtrieve.caldelixSoins2Data>(soin.Soin2);

            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixSoins2Data>(CaldelixNetDALManager.FILE_SOINS2_DAT, _logger);
            
            // open input file
            short sReturn = (short)caldelixFile.Open(0);
            if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
            {
                _logger?.Error("Erreur removeSoin2: Open file " + CaldelixNetDALManager.FILE_SOINS2_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)sReturn, "Erreur removeSoin2: Open file " + CaldelixNetDALManager.FILE_SOINS2_DAT);
            }
            // check soin busy
            stat = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref record, record.Date, record.numSoin);
            // A missing Soin2 throws here. Remove then returns false even though the Soin1 part
            // was already deleted.
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur removeSoin2: soin à supprimer non trouvé. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur removeSoin2: soin à supprimer non trouvé. " + stat.ToString());
            }
            
            stat = caldelixFile.Index(CaldelixOperationEnum.Delete, 0, ref record, record.Date, record.numSoin);
            if (stat != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur removeSoin2: suppression failed. " + stat.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(stat, "Erreur removeSoin2: patient à supprimer failed. " + stat.ToString());
            }

            // Reached only after a successful delete, closing the handle opened above.
            caldelixFile.Close();
            return true;
        }
    }
}
