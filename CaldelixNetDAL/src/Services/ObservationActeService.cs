/*
 * Reads, writes and deletes act observations stored in a Btrieve file, keyed by cabinet number and
 * a six-character, space-padded act code. Most public operations come in two forms: one takes an
 * already open file, the other opens a file with CreateOpenCaldelixFile, delegates to the first
 * and closes the file in a finally block. Batch create/update and batch removal wrap their
 * per-item calls in a process Btrieve transaction that is begun and stopped through reflection on
 * CaldelixNetManager. Single writes choose between Update and Add by first looking up the key, and
 * report the outcome as a signed integer code.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.CaldelixNetModel.EntitiesV3.Acte;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services
{
    public class ObservationActeService : CaldelixGenericVariableService<ObservationActeV3>, IObservationActeService
    {

        public override Type BtrieveStructType => typeof(CaldelixObsAct);

        public override string BtrieveFileName => "obsactp.dat";


        public ObservationActeService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        { }
        /// <summary>
        /// Returns null instead of throwing when the base read fails, so callers must test for
        /// null.
        /// </summary>
        private async Task<List<ObservationActeV3>> GetAllObservation(ICaldelixFileBase fileCaldelix)
        {
            try
            {
                return await base.GetAllAsync(fileCaldelix);
            }
            catch (Exception exp)
            {               
                _logger?.Error("ObservationActeService.GetObservationFromKey", exp);
                return null;
            }
        }

        /// <summary>
        /// Exceptions raised while opening the file reach the caller; only the lookup itself is
        /// guarded.
        /// </summary>
        public ObservationActeV3 GetObservationActe(short cabinet, string code)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile();
                return GetObservationActe(fileCaldelix, cabinet, code);
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }
        public ObservationActeV3 GetObservationActe(ICaldelixFileBase fileCaldelix, short cabinet, string code)
        {
            ObservationActeV3 observationActe = null;
            try
            {
                // Codes are padded with spaces to six characters, the same way
                // CreateOrUpdateObservation pads them before writing, so "AB" is searched as "AB
                // "; a null code stays null.
                string paddedCode = code?.PadRight(6, ' ');
                return GetSingleKey(fileCaldelix, 0, cabinet, paddedCode);

            }
            catch (Exception exp)
            {                
                // On failure the error is logged and the method returns null.
                _logger?.Error("ObservationActeService.GetObservationActeAsync", exp);
            }

            return observationActe;
        }



        public async Task<List<ObservationActeV3>> GetObservationsByCabinetAsync(ICaldelixFileBase fileCaldelix, short cabinet)
        {

            List<ObservationActeV3> observations = null;
            try
            {
                // Every record in the file is read and the cabinet filter is applied in memory, so
                // the cost grows with the whole file, not with the cabinet.
                observations = await GetAllObservation(fileCaldelix);
                if (observations != null)
                {
                    return observations.Where(obs => obs.NumeroCabinet == cabinet).ToList();
                }
            }
            catch (Exception exp)
            {
                _logger?.Error("ObservationActeService.GetObservationsByCabinetAsync", exp);
            }

            // A null read and an exception both end here, so callers get a list, possibly empty,
            // and never null.
            return new List<ObservationActeV3>();
        }


        public async Task<List<ObservationActeV3>> GetObservationsByCabinetAsync(short cabinet)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile();
                // The await stays inside the try so the file is closed only after the read has
                // completed.
                return await GetObservationsByCabinetAsync(fileCaldelix, cabinet);
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }


        /// <summary>
        /// Items are processed in order, and a failing item does not stop the loop, so later items
        /// are still written; the result is false if any item returned a negative code.
        /// Type.Missing asks reflection to use the default value of BeginTransaction's parameter.
        /// StopTransaction is called only if BeginTransaction returned true. It receives hasErrors,
        /// which is also set when an exception escapes, before that exception is rethrown.
        /// </summary>
        public bool CreateOrUpdateObservations(ICaldelixFileBase fileCaldelix, params ObservationActeV3[] observations)
        {
            // ouvre la transaction btrieve du processus
            bool retTrans = (bool)typeof(CaldelixNetManager).GetMethod("BeginTransaction").Invoke(null, new object[] { Type.Missing });
            bool hasErrors = false;
            bool retour = true;
            try
            {
                // i is the item's index in the array and serves only to identify the item in the
                // error log.
                int i = 0;
                foreach (ObservationActeV3 obs in observations)
                {
                    int ret = CreateOrUpdateObservation(fileCaldelix, obs);

                    if (ret < 0)
                    {
                        hasErrors = true;
                        retour = false;
                        _logger?.Error(string.Format("ObservationActeService.CreateOrUpdateObservationsAsync - Impossible de créer ou de mettre à jour l'observation {0} --> retour {1}", i, ret));
                    }
                    i++;
                }
            }
            catch
            {
                hasErrors = true;
                throw;
            }
            finally
            {
                // cloture de la transaction Btrieve
                if (retTrans) typeof(CaldelixNetManager).GetMethod("StopTransaction").Invoke(null, new object[] { hasErrors });
            }
            return retour;
        }
        public bool CreateOrUpdateObservations(params ObservationActeV3[] observations)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                // The file is opened before the transaction begins and closed after the
                // transaction has been stopped.
                fileCaldelix = CreateOpenCaldelixFile();

                return CreateOrUpdateObservations(fileCaldelix, observations);
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }

        public int CreateOrUpdateObservation(ObservationActeV3 observation)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile();
                return CreateOrUpdateObservation(fileCaldelix, observation);
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }
        /// <summary>
        /// Returns -4 for a null file, -3 for missing or invalid fields, 1 after a successful
        /// Update, 0 after a successful Add, and -1 or -2 when Update or Add fails. The observation
        /// passed in is modified in place: its CodeActe and TexteObservation are space-padded
        /// before it is written.
        /// </summary>
        public int CreateOrUpdateObservation(ICaldelixFileBase fileCaldelix, ObservationActeV3 observation)
        {
            if (fileCaldelix == null)
                return -4;

            short cabinet = observation.NumeroCabinet;
            string code = observation.CodeActe.PadRight(6, ' ');          
            observation.CodeActe = code;

            short textSize = observation.TextSize;
            var texteMaxSizeAttribute = observation.GetType().GetProperty(nameof(observation.Texte))?.
                GetCustomAttributes(false).
                Where(x => x is System.ComponentModel.DataAnnotations.MaxLengthAttribute).FirstOrDefault() as System.ComponentModel.DataAnnotations.MaxLengthAttribute;

            // The width comes from a MaxLength attribute on the Texte property, or 16372 if there
            // is none, and is capped at TextSize. For example, with MaxLength 100 and TextSize 40,
            // "abc" becomes 40 characters long; PadRight never truncates, so a longer text keeps
            // its length.
            int CharToPad = texteMaxSizeAttribute != null ? texteMaxSizeAttribute.Length : 16372;          
            CharToPad = Math.Min(CharToPad, textSize);   
            observation.TexteObservation = observation.TexteObservation?.PadRight(CharToPad,' ');
            string obsTexte = observation.TexteObservation;


            // Padding happens before this check, but a blank code or text pads to spaces only and
            // still fails here; a cabinet number or text size below 1 is rejected as well.
            if (string.IsNullOrWhiteSpace(code)
                || string.IsNullOrWhiteSpace(obsTexte)
                || textSize < 1 || cabinet < 1)
            {
                _logger?.Error($"ObservationActeService.CreateOrUpdateObservationAsync - " +
                                $"Création ou mise à jour a échoué pour cause de paramètres manquant obsTexte:{obsTexte}/CodeActe:{code}/cabinet{cabinet}/TextSize{textSize} !");
                return -3;
            }

            // A null result makes the comparison false, so a missing record, or one whose cabinet
            // number is 0 or less, leads to Add.
            ObservationActeV3 obs = GetObservationActe(fileCaldelix, cabinet, code);
            if (obs?.NumeroCabinet > 0)
            {
                if (!base.Update(fileCaldelix, observation))
                {
                    _logger?.Error($"ObservationActeService.CreateOrUpdateActeAsync - La mise à jour a échoué pour l'obsevation d'acte avec obsTexte:{obsTexte}/CodeActe:{code}/cabinet{cabinet}/TextSize{textSize}");
                    return -1;
                }
                return 1;
            }
            else 
            {
                bool retour = Add(fileCaldelix, observation);
                if (!retour)
                {
                    _logger?.Error($"ObservationActeService.CreateOrUpdateActeAsync - L'ajout de l'obsevation d'acte avec obsTexte:{obsTexte}/CodeActe:{code}/cabinet{cabinet}/TextSize{textSize} a échoué!");
                    return -2;
                }
            }

            return 0;
        }


        /// <summary>
        /// The work runs on a separate task started by Task.Factory.StartNew, and a null file
        /// returns false without starting a transaction. Unlike the create/update batch, the loop
        /// stops at the first failed Remove, so later items are not attempted. Each caller's object
        /// has its CodeActe padded in place to six characters so that the key matches stored
        /// records.
        /// </summary>
        public Task<bool> RemoveObservations(ICaldelixFileBase fileCaldelix, params ObservationActeV3[] observations)
        {
            return Task.Factory.StartNew(() =>
            {
                if (fileCaldelix == null)
                    return false;

                // ouvre la transaction btrieve du processus
                bool retTrans = (bool)typeof(CaldelixNetManager).GetMethod("BeginTransaction").Invoke(null, new object[] { Type.Missing });
                bool hasErrors = false;
                bool retour = true;
                try
                {
                    int i = 0;
                    foreach (ObservationActeV3 obs in observations)
                    {
                        obs.CodeActe = obs.CodeActe.PadRight(6, ' ');
                        bool ret = base.Remove(fileCaldelix, obs);

                        if (!ret)
                        {
                            hasErrors = true;
                            retour = false;
                            _logger?.Error($"ObservationActeService-RemoveObservations Impossible de supprimer ou de mettre à jour l'observation {i} --> retour {ret}");
                            break;
                        }
                        i++;
                    }
                    return retour;
                }
                catch
                {
                    // hasErrors is set before rethrowing so that the finally block reports the
                    // failure to StopTransaction.
                    hasErrors = true;
                    throw;
                }
                finally
                {
                    // cloture de la transaction Btrieve
                    if (retTrans) typeof(CaldelixNetManager).GetMethod("StopTransaction").Invoke(null, new object[] { hasErrors });
                }
            });
        }
        public async Task<bool> RemoveObservationsAsync(params ObservationActeV3[] observations)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile();
                // Awaiting inside the try keeps the file open until the removal task has finished.
                return await RemoveObservations(fileCaldelix, observations);
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }

        /// <summary>
        /// Lets callers keep one file open across several calls; they must close it with
        /// CloseObservationActeCaldelixFile.
        /// </summary>
        public ICaldelixFileBase OpenObservationActeCaldelixFile()
        {
            return CreateOpenCaldelixFile();
        }
     
        /// <summary>
        /// Accepts null, so it can be called from a finally block even if opening failed.
        /// </summary>
        public void CloseObservationActeCaldelixFile(ICaldelixFileBase fileCaldelix)
        {
            fileCaldelix?.Close();
        }
    }
}
