/*
 * Gives access to question.dat entries as QMedicalV3. It lists one patient's entries through the
 * qm_newIndex key and can add that key to an existing file. GetAllPatientQM searches on that key,
 * so CreateIndexUnqiue should have run before it. CreateIndexUnqiue looks at the fourth key
 * described by InfoFile and builds the three-segment index only when that key is not qm_newIndex.
 * Files are opened for each call and closed in finally, and errors are logged and give null or
 * false.
 */
using System;
using System.Collections.Generic;
using CaldelixNetDAL.Services;
using CaldelixNetLib.Converter;
using PeltaTro.EntitiesV3;
using CaldelixNetLib.Btrieve;
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;

namespace CaldelixNetDAL.Services
{
    public class QMService : CaldelixGenericService<QMedicalV3>, IQMService
    {
        /// <summary>
        /// Type de la structure btrieve represente l entite
        /// </summary>
        public override Type BtrieveStructType
        {
            get { return (typeof(InteropBtrieve.caldelixQuestMed)); }
        }

        public override string BtrieveFileName
        {
            get { return ("question.dat"); }
        }

        public QMService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region QMedicalV3

        
        /// <summary>
        /// Récupération de l'ensemble des QM d'un patient
        /// </summary>
        /// <param name="idPatient"></param>
        /// <returns></returns>
        public List<QMedicalV3> GetAllPatientQM(uint idPatient)
        {
            // On ne récupère pas les patients 0
            if (idPatient == 0)
            {
                return null;
            }

            // Raw structs are gathered here and converted together after the walk.
            List<InteropBtrieve.caldelixQuestMed> lstQuestMed = new List<InteropBtrieve.caldelixQuestMed>();

            ICaldelixFileBase fileQM = null;
            try
            {
                fileQM = CreateOpenCaldelixFile();
                
                // With date and numQues at zero, the first search key is (idPatient, 0, 0).
                InteropBtrieve.caldelixQuestMed questmed = new InteropBtrieve.caldelixQuestMed();
                do
                {
                    // Walks qm_newIndex forward. Each search is keyed on the patient plus the date
                    // and question number of the record just read. The first record of another
                    // client stops the loop and is not kept.
                    questmed = CaldelixOperation<InteropBtrieve.caldelixQuestMed>(fileQM, CaldelixOperationEnum.getGreater, (int)CaldelixKeyEnum.qm_newIndex, questmed, idPatient, questmed.date, questmed.numQues);

                    // On arrete quand on change de client
                    if (questmed.client == idPatient)
                    {
                        lstQuestMed.Add(questmed);
                    }
                } while (questmed.client == idPatient);

                // Conversion happens only after the walk, so an exception during it gives null and
                // no partial list.
                return (lstQuestMed.ListeConversionCaldelixToNet<InteropBtrieve.caldelixQuestMed, QMedicalV3>());
            }
            catch (Exception e)
            {
                _logger?.Error(string.Format("QMService.GetAllPatientQM - Erreur innatendu."), e);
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
        /// Créer l'index manquant du QM
        /// </summary>
        /// <returns></returns>
        public bool CreateIndexUnqiue()
        {
            try
            {
                // InfoFile.Keys describes the file's keys. When its entry at index 3 already
                // carries qm_newIndex, nothing is built and the method returns true. If there are
                // fewer than four entries, this access throws, and the outer catch turns that into
                // false.
                if ((InfoFile.Keys[3].NumKey == (int)CaldelixKeyEnum.qm_newIndex))
                {
                    _logger?.Info("Le nouvel index existe deja.");
                }
                else // Il faut creer le nouvel index
                {
                    _logger?.Info("Absence du nouvel index.");
                    // Three 4-byte unsigned segments at positions 1, 5 and 9, all tagged with
                    // qm_newIndex as their key number. Only the last segment omits Invisible,
                    // matching the key layout NewQMService gives newquest2.dat.
                    var spec = new InteropBtrieve.caldelixKey[3];
                    spec[0].Position = (short)1;
                    spec[0].Length = (short)4;
                    spec[0].Type = (int)caldelixFieldType.Unsigned;
                    spec[0].IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable | caldelixKeyFlag.Invisible;
                    spec[0].NumKey = (int)CaldelixKeyEnum.qm_newIndex;
                    spec[1].Position = (short)5;
                    spec[1].Length = (short)4;
                    spec[1].Type = (int)caldelixFieldType.Unsigned;
                    spec[1].IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable | caldelixKeyFlag.Invisible;
                    spec[1].NumKey = (int)CaldelixKeyEnum.qm_newIndex;
                    spec[2].Position = (short)9;
                    spec[2].Length = (short)4;
                    spec[2].Type = (int)caldelixFieldType.Unsigned;
                    spec[2].IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable;
                    spec[2].NumKey = (int)CaldelixKeyEnum.qm_newIndex;

                    ICaldelixFileBase caldelixFile = null;
                    try
                    {
                        caldelixFile = CreateOpenCaldelixFile();

                        // The index is added to the opened, existing file, and the returned code
                        // is logged whether it succeeds or fails.
                        CaldelixErrorEnum eErrorCode = caldelixFile.CreateIndex(spec);
                        if (eErrorCode == CaldelixErrorEnum.Success)
                            _logger?.Info("Creation de l'index réussie.");
                        else
                            _logger?.Error(string.Format("Creation de l'index à échouée, erreur: {0}", eErrorCode));

                        // Returns true only when CreateIndex succeeded; the inner finally closes
                        // the file before the value reaches the caller.
                        return (eErrorCode == CaldelixErrorEnum.Success);
                    }
                    catch (Exception e)
                    {
                        _logger?.Error(string.Format("NewQMService.GetAllPatientNewQM - Erreur innatendu."), e);
                        return false;
                    }
                    finally
                    {
                        if (caldelixFile != null)
                        {
                            caldelixFile.Close();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _logger?.Error("Erreur sur la création de l'index " + BtrieveFileName, exception);
                return false;
            }

            // Reached only when the index was already present.
            return true;
        }

    }
}
