/*
 * Gives access to NewQMedicalV3 entries stored in newquest2.dat. It can list every entry of one
 * patient by walking key 0, and it can create the file with its three-segment key when the file is
 * absent. Each read opens the file, makes getGreater calls that reuse the last returned record as
 * the next key, converts the collected structs to entities, and closes the file in finally. Errors
 * are logged and give null or false.
 */
using CaldelixNetDAL.Services.Abstract;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;
using System;
using System.Collections.Generic;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using System.Runtime.InteropServices;
using System.IO;

namespace CaldelixNetDAL.Services
{
    public class NewQMService : CaldelixGenericService<NewQMedicalV3>, INewQMService
    {
        /// <summary>
        /// Type de la structure btrieve represente l entite
        /// </summary>
        public override Type BtrieveStructType
        {
            get { return (typeof(InteropBtrieve.caldelixNewQuestMed)); }
        }

        public override string BtrieveFileName
        {
            get { return ("newquest2.dat"); }
        }

        public NewQMService(IBtrieveService caldelixService, CalbeVo.Diagnostic.ILogManager logger) : base(caldelixService, logger) { }

        #region NewQM
        
        /// <summary>
        /// Récupération de l'ensemble des NEWQM d'un patient
        /// </summary>
        /// <param name="idPatient"></param>
        /// <returns></returns>
        public List<NewQMedicalV3> GetAllPatientNewQM(uint idPatient)
        {
            // On ne récupère pas les patients 0
            if (idPatient == 0)
            {
                return null;
            }

            // Raw structs are collected here and converted to entities in one pass once the walk
            // ends.
            List<InteropBtrieve.caldelixNewQuestMed> lstNewQM = new List<InteropBtrieve.caldelixNewQuestMed>();

            ICaldelixFileBase fileQM = null;
            try
            {
                fileQM = CreateOpenCaldelixFile();

                // The default struct has date and numQues at zero, so the first search key is
                // (idPatient, 0, 0), which lands on the patient's first entry.
                InteropBtrieve.caldelixNewQuestMed newqm = new InteropBtrieve.caldelixNewQuestMed();
                
                do
                {
                    // Each call looks for the next key above (idPatient, last date, last numQues).
                    // For example, with entries (7,100,1) and (7,100,2) followed by a client 8
                    // entry, the calls for patient 7 return the first two and then the client 8
                    // record, which ends the loop without being added.
                    newqm = CaldelixOperation<InteropBtrieve.caldelixNewQuestMed>(fileQM, CaldelixOperationEnum.getGreater, 0, newqm, idPatient, newqm.date, newqm.numQues);

                    // On arrete quand on change de client
                    if (newqm.client == idPatient)
                    {
                        lstNewQM.Add(newqm);
                    }
                } while (newqm.client == idPatient);

                // The structs are converted to NewQMedicalV3 only after the whole walk, so a
                // failure part way through gives null rather than a partial list.
                return (lstNewQM.ListeConversionCaldelixToNet<InteropBtrieve.caldelixNewQuestMed, NewQMedicalV3>());
            }
            catch (Exception e)
            {
                _logger?.Error(string.Format("NewQMService.GetAllPatientNewQM - Erreur innatendu."), e);
                return null;
            }
            finally
            {
                if (fileQM != null)
                {
                    fileQM.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Create just the File with the good structure
        /// </summary>
        /// <returns>true if the file is created or exist</returns>
        public bool CreateFileNewQM()
        {
            try
            {
                // Without an initialised Btrieve service there is no base path to build the file
                // path from, so false is returned.
                if (!_caldelixService.IsInit)
                    return false;

                // Check File exist
                string filePath = Path.Combine(_caldelixService.PathBtrieve, BtrieveFileName);
                // An existing file is left untouched and counts as success, whatever its layout.
                if (File.Exists(filePath) == true)
                    return true;

                // Create file
                CaldelixFileBase<InteropBtrieve.caldelixNewQuestMed> caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixNewQuestMed>(filePath, _logger);
                InteropBtrieve.caldelixFileSpec FileSpec = new InteropBtrieve.caldelixFileSpec();
                // The record length is the marshalled size of the struct, so the file matches the
                // records the interop layer reads and writes.
                FileSpec.Length = (short)Marshal.SizeOf<InteropBtrieve.caldelixNewQuestMed>();
                FileSpec.PageSize = 4096;
                // One index made of three segments: 4-byte unsigned fields at byte positions 1, 5
                // and 9. The first two carry Invisible and the last does not, the same pattern
                // QMService and Soin1Service use for their keys.
                FileSpec.NumberIndex = 1;
                FileSpec.NumberRecords = 0;
                FileSpec.arKeys = new InteropBtrieve.caldelixKey[3];

                FileSpec.arKeys[0] = new InteropBtrieve.caldelixKey() { Position = (short)1, Length = (short)4, IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable | caldelixKeyFlag.Invisible, Type = (int)caldelixFieldType.Unsigned, Total = 0, NumKey = 0 };
                FileSpec.arKeys[1] = new InteropBtrieve.caldelixKey() { Position = (short)5, Length = (short)4, IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable | caldelixKeyFlag.Invisible, Type = (int)caldelixFieldType.Unsigned, Total = 0, NumKey = 0 };
                FileSpec.arKeys[2] = new InteropBtrieve.caldelixKey() { Position = (short)9, Length = (short)4, IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable, Type = (int)caldelixFieldType.Unsigned, Total = 0, NumKey = 0 };

                // A non-success code is logged and returned as false rather than thrown.
                CaldelixErrorEnum eErrorCode = caldelixFile.CreateNewFile(FileSpec);
                if (eErrorCode != CaldelixErrorEnum.Success)
                    _logger?.Error("Erreur sur la création du fichier " + BtrieveFileName);

                return eErrorCode == CaldelixErrorEnum.Success;
            }
            catch (Exception exception)
            {
                _logger?.Error("Erreur sur la création du fichier " + BtrieveFileName, exception);
                return false;
            }
        }
    }
}
