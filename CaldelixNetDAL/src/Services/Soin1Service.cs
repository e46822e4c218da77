/*
 * Reads and writes Soin1V3 care records in soins.dat, mostly through the s_CIEC key. Each data
 * method first calls CreateIndexSoin, which adds that key when the fifth key described by InfoFile
 * is not s_CIEC, so that later operations on the key can rely on it. Add numbers a new care by
 * finding the last existing key below the next day. GetAllPatientSoin1s walks s_CIEC for one
 * client. GetSoins1List walks key 1 by date, optionally bounded by an end date and filtered by
 * cabinet. Files are opened per call and closed in finally.
 */
using CaldelixNetDAL.Services;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using CalbeVo.Diagnostic;
using CaldelixNetDAL.Services.Abstract;

namespace CaldelixNetDAL.Services
{
    public class Soin1Service : CaldelixGenericService<Soin1V3>, ISoin1Service
    {
        /// <summary>
        /// Type de la structure btrieve represente l entite
        /// </summary>
        public override Type BtrieveStructType
        {
            get { return (typeof(InteropBtrieve.caldelixSoinsData)); }
        }

        public override string BtrieveFileName
        {
            get { return ("soins.dat"); }
        }

        public Soin1Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        /// <summary>
        /// Retourne un soin selon la clé NumeroClient + DateDuSoin + NumeroSoin
        /// </summary>
        /// <param name="keyValues">valeurs de la clé</param>
        /// <returns></returns>
        public override Soin1V3 GetSingle(params object[] keyValues)
        {
            // Makes sure s_CIEC exists before the lookup on that key, which is done with cabinet
            // 0.
            CreateIndexSoin();
            return (base.GetSingleKey((int)CaldelixKeyEnum.s_CIEC, 0, keyValues));
        }

        #region Soin1
        /// <summary>
        /// Ajoute un soin à la liste
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Add(Soin1V3 item)
        {
            // The index check runs even for a null item, which then returns false.
            CreateIndexSoin();

            if (item == null)
                return (false);

            ICaldelixFileBase caldelixFile = null;
            try
            {
                caldelixFile = CreateOpenCaldelixFile();

                Soin1V3 dbSoin = new Soin1V3();
                // getLess on s_CIEC with (client, start of the following day, 0) returns the last
                // key below that point. Example: client 12 has cares 1 and 2 on day D at any hour;
                // the search key is (12, D+1 at 00:00, 0), the record found is number 2, and the
                // new care gets NumeroSoin 3.
                dbSoin = CaldelixOperation(caldelixFile, CaldelixOperationEnum.getLess, (int)CaldelixKeyEnum.s_CIEC, dbSoin, item.NumeroClient, item.DateDuSoin.AddDays(1).Date, 0);

                item.NumeroSoin = dbSoin.NumeroSoin + 1;

                // base.Add writes the item with the number just computed. The file opened here
                // serves only the lookup and is closed in finally.
                return (base.Add(item));
            }
            catch (Exception e)
            {
                _logger?.Error(string.Format("Soin1Service.Add - Erreur innatendu."), e);
                return (false);
            }
            finally
            {
                if (caldelixFile != null)
                {
                    caldelixFile.Close();
                }
            }
        }

        public bool Remove(Soin1V3 item)
        {
            CreateIndexSoin();
            // Remove and Update find the stored record through s_CIEC, which the CreateIndexSoin
            // call just before has made sure of.
            return (base.Remove(item, (int)CaldelixKeyEnum.s_CIEC));
        }

        public bool Update(Soin1V3 item)
        {
            CreateIndexSoin();
            // Update locates the record on s_CIEC, so the index check must come first, as it does
            // in Remove.
            return (base.Update(item, (int)CaldelixKeyEnum.s_CIEC));
        }

        /// <summary>
        /// Récupération de l'ensemble des soins d'un patient
        /// </summary>
        /// <param name="idPatient"></param>
        /// <returns></returns>
        public List<Soin1V3> GetAllPatientSoin1s(uint idPatient)
        {
            // The index check comes before the id 0 guard, so it runs even when null is returned.
            CreateIndexSoin();

            // On ne récupère pas les patients 0
            if (idPatient == 0)
                return (null);

            // On liste la liste des soins
            List<InteropBtrieve.caldelixSoinsData> lstSoin1 = new List<InteropBtrieve.caldelixSoinsData>();

            ICaldelixFileBase caldelixFile = null;
            try
            {
                caldelixFile = CreateOpenCaldelixFile();

                InteropBtrieve.caldelixSoinsData dbSoin = new InteropBtrieve.caldelixSoinsData();

                do
                {
                    // Uses the same forward walk as the questionnaire services. It starts from
                    // (idPatient, 0, 0) and then searches above the last date and care number
                    // read. It stops at the first record of another client, which is not kept.
                    dbSoin = CaldelixOperation<InteropBtrieve.caldelixSoinsData>(caldelixFile, CaldelixOperationEnum.getGreater, (int)CaldelixKeyEnum.s_CIEC, dbSoin, idPatient, dbSoin.date, dbSoin.numSoin);

                    // On arrete quand on change de client
                    if (dbSoin.client == idPatient)
                    {
                        lstSoin1.Add(dbSoin);
                    }
                } while (dbSoin.client == idPatient);

                return (lstSoin1.ListeConversionCaldelixToNet<InteropBtrieve.caldelixSoinsData, Soin1V3>());
            }
            catch (Exception e)
            {
                _logger?.Error(string.Format("Soin1Service.GetAllPatientSoin1s - Erreur innatendu."), e);
                return (null);
            }
            finally
            {
                if (caldelixFile != null)
                {
                    caldelixFile.Close();
                }
            }
        }
        #endregion

        #region Soin2
        /// <summary>
        /// Récupère la liste des soins à partir d'une date de début, jusqu'à une date de fin optionnelle, éventuellement filtrée par cabinet
        /// </summary>
        /// <param name="debut">Date de début</param>
        /// <param name="fin">Date de fin (optionnelle)</param>
        /// <param name="cabinet">id du cabinet (0 pour tous)</param>
        /// <returns></returns>
        public List<Soin1V3> GetSoins1List(DateTime debut, DateTime? fin = null, uint cabinet = 0)
        {
            CreateIndexSoin();

            // On liste la liste des soins
            List<InteropBtrieve.caldelixSoinsData> lstSoin1 = new List<InteropBtrieve.caldelixSoinsData>();

            ICaldelixFileBase caldelixFile = null;
            try
            {
                caldelixFile = CreateOpenCaldelixFile();

                InteropBtrieve.caldelixSoinsData dbSoin = new InteropBtrieve.caldelixSoinsData();

                // Dates are turned into the file's integer form. An absent fin becomes 0, which
                // the checks below read as having no upper bound.
                int debutLong = debut.GetDateLongueV3();
                int finLong = fin.HasValue ? fin.Value.GetDateLongueV3() : 0;
                // getGreaterOrEqual on key 1 with (debutLong, 0) finds the first care dated on or
                // after debut.
                dbSoin = CaldelixOperation<InteropBtrieve.caldelixSoinsData>(caldelixFile, CaldelixOperationEnum.getGreaterOrEqual, 1, dbSoin, debutLong, 0);

                // A zero date is taken as no record found. The first record is handled outside the
                // loop because the loop searches strictly above the previous key.
                if (dbSoin.date != 0 && (finLong == 0 || dbSoin.date <= finLong))
                {
                    // Si pas de cabinet on le charge nimp par default
                    if (cabinet == 0 || dbSoin.cabin == (ushort)cabinet)
                        lstSoin1.Add(dbSoin);

                    while (true)
                    {
                        // Each step searches key 1 above the date and care number just read, so no
                        // record is returned twice.
                        dbSoin = CaldelixOperation<InteropBtrieve.caldelixSoinsData>(caldelixFile, CaldelixOperationEnum.getGreater, 1, dbSoin, dbSoin.date, dbSoin.numSoin);

                        //Si on a plus pas de soin ou qu'on est après la limite de fin
                        if (dbSoin.date == 0 || (finLong != 0 && dbSoin.date > finLong))
                            break;

                        // Records of other cabinets are skipped rather than ending the walk.
                        // Example: with debut D1, fin D2 and cabinet 2, and records D1 in cabinet
                        // 2, D1 in cabinet 3 and D3, the first is kept, the second is skipped, and
                        // D3 ends the walk.
                        if (cabinet != 0 && dbSoin.cabin != (ushort)cabinet)
                            continue;

                        lstSoin1.Add(dbSoin);
                    }
                }
                return (lstSoin1.ListeConversionCaldelixToNet<InteropBtrieve.caldelixSoinsData, Soin1V3>());
            }
            catch (Exception e)
            {
                _logger?.Error("Soin1Service.GetSoins1List - Erreur innatendu.", e);
                return (null);
            }
            finally
            {
                if (caldelixFile != null)
                {
                    caldelixFile.Close();
                }
            }

        }
        #endregion

        #region maintenance
        /// <summary>
        /// Création des index pour les soins si besoin 
        /// </summary>
        /// <returns></returns>
        private bool CreateIndexSoin()
        {
            // The entry at index 4 of InfoFile.Keys carrying s_CIEC means the index is present,
            // and true is returned without opening the file.
            if (InfoFile.Keys[4].NumKey == (int)CaldelixKeyEnum.s_CIEC) // Les index existent
            {
                _logger?.Info("Le nouvel index existe deja.");
            }
            else // Il faut creer le nouvel index
            {
                _logger?.Info("Absence du nouvel index.");
                // Three 4-byte unsigned segments at positions 7, 11 and 91, all with key number
                // s_CIEC and the keyNumInAchievement flag. Only the last segment omits Invisible.
                var spec = new InteropBtrieve.caldelixKey[3];
                spec[0].Position = (short)7;
                spec[0].Length = (short)4;
                spec[0].Type = (int)caldelixFieldType.Unsigned;
                spec[0].IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable | caldelixKeyFlag.Invisible | caldelixKeyFlag.keyNumInAchievement;
                spec[0].NumKey = (int)CaldelixKeyEnum.s_CIEC;
                spec[1].Position = (short)11;
                spec[1].Length = (short)4;
                spec[1].Type = (int)caldelixFieldType.Unsigned;
                spec[1].IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable | caldelixKeyFlag.Invisible | caldelixKeyFlag.keyNumInAchievement;
                spec[1].NumKey = (int)CaldelixKeyEnum.s_CIEC;
                spec[2].Position = (short)91;
                spec[2].Length = (short)4;
                spec[2].Type = (int)caldelixFieldType.Unsigned;
                spec[2].IndexFlag = caldelixKeyFlag.Dubpli | caldelixKeyFlag.Modifiable | caldelixKeyFlag.keyNumInAchievement;
                spec[2].NumKey = (int)CaldelixKeyEnum.s_CIEC;

                ICaldelixFileBase caldelixFile = null;
                try
                {
                    caldelixFile = CreateOpenCaldelixFile();

                    // The new key is added to the opened, existing file, and the code is logged
                    // either way.
                    CaldelixErrorEnum eErrorCode = caldelixFile.CreateIndex(spec);
                    if (eErrorCode == CaldelixErrorEnum.Success)
                        _logger?.Info("Creation de l'index réussie.");
                    else
                        _logger?.Error(string.Format("Creation de l'index à échouée, erreur: {0}", eErrorCode));

                    // Gives false on any failure code, and the inner catch also gives false when
                    // the open or the call throws.
                    return (eErrorCode == CaldelixErrorEnum.Success);
                }
                catch (Exception e)
                {
                    _logger?.Error(string.Format("Soin1Service.CreateIndexSoin - Erreur innatendu."), e);
                    return (false);
                }
                finally
                {
                    if (caldelixFile != null)
                    {
                        caldelixFile.Close();
                    }
                }
            }

            return (true);
        }
        #endregion
    }
}
