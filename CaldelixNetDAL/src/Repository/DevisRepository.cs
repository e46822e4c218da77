/*
 * Reads quotes from the keyed DEVIS data file through CaldelixFileBase index searches. Each record
 * becomes a quote line, and lines are grouped into propositions by NumeroProposition. A lookup by
 * cabinet, patient and quote number walks consecutive records with GetGreater until one of those
 * three key parts changes. For each line, that lookup also fetches the matching DEVIS2 and
 * OBSDEVIS records with an exact search on the same six-part key. The full listing walks the whole
 * file the same way, starts a new DevisV3 whenever the three-part prefix changes, and fills only
 * the first part of each line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Méthodes pour récupérer les devis
    /// </summary>
    public class DevisRepository : IGenericDataRepository<DevisV3>
    {
        /// <summary>
        /// Optional. All logging is null-conditional, so without a logger, failures are silent and
        /// show only as null results.
        /// </summary>
        private readonly ILogManager _logger;
        internal DevisRepository(ILogManager logger = null)
        {
            _logger = logger;
        }

        #region Operations
        public bool Add(DevisV3 item)
        {
            return Add(ref item);
        }

        public bool Add(ref DevisV3 item)
        {
            throw new NotImplementedException();
        }

        public bool Remove(DevisV3 item)
        {
            throw new NotImplementedException();
        }

        public bool Update(DevisV3 item)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region HelpMethods
        /// <summary>
        /// Recherche un devis par le client, son numéro de devis et le numéro du cabinet
        /// </summary>
        /// <param name="cabinetId">Le numéro du cabinet</param>
        /// <param name="clientId">Le numéro de client</param>
        /// <param name="numDevis">Le numéro du devis</param>
        /// <returns>Renvoi l'objet devis si il est trouvé ou null</returns>
        public DevisV3 GetDevisByNumero(short cabinetId, int clientId, short numDevis)
        {
            // Returns an empty DevisV3 when no record matches. Null comes back only when the file
            // cannot be opened or an exception is thrown.
            return getDevisByNumero(cabinetId, clientId, numDevis);
        }

        /// <summary>
        /// Récupération de tout les devis
        /// </summary>
        /// <returns>List<DevisV3></returns>
        public List<DevisV3> GetAllDevis()
        {
            // A file with no records gives an empty list. Null means the open failed or an
            // exception was thrown.
            return getAllDevis();
        }

        /// <summary>
        /// Fonction privée permetant de créer un objet Devis par le client, son numéro de devis et le numéro du cabinet
        /// </summary>
        /// <param name="cabinetId">Le numéro du cabinet</param>
        /// <param name="clientId">Le numéro de client</param>
        /// <param name="numDevis">Le numéro du devis</param>
        /// <returns>Renvoi l'objet devis</returns>
        private DevisV3 getDevisByNumero(short cabinetId, int clientId, short numDevis)
        {
            // Accumulates every matching record. Lines are attached to propositions as the walk
            // reaches them.
            DevisV3 devis = new DevisV3();

            try
            {
                CaldelixErrorEnum rep = CaldelixErrorEnum.Success;
                // Starts zeroed, so the first search key has proposition, date and line number at
                // their defaults. After each search the struct holds the record found, and those
                // three fields feed the next key, so each call resumes after the last record read.
                InteropBtrieve.caldelixDevis caldelixDevisQuery = new InteropBtrieve.caldelixDevis();
                CaldelixFileBase<InteropBtrieve.caldelixDevis> aCaldelixMFile = new CaldelixFileBase<InteropBtrieve.caldelixDevis>(CaldelixNetDALManager.FILE_DEVIS_DAT, _logger);
                //Ouverture du fichier en mode normal
                if ((CaldelixErrorEnum)aCaldelixMFile.Open((int)CaldelixOpenModeEnum.Normal) != CaldelixErrorEnum.Success)
                {
                    _logger?.Error(@"Erreur Open file:" + CaldelixNetDALManager.FILE_DEVIS_DAT);
                    return null;
                }

                //Récupération des devis du client
                do
                {
                    //Recherche du numDevis
                    rep = aCaldelixMFile.Index(CaldelixOperationEnum.GetGreater, 0, ref caldelixDevisQuery, new Object[] { cabinetId, clientId, numDevis, caldelixDevisQuery.numProp, caldelixDevisQuery.date, caldelixDevisQuery.numLigne });
                    // The three-part prefix must equal the requested quote. The first record
                    // belonging to another quote, or a failed search, ends the loop through the
                    // same test in the while clause.
                    if (rep == CaldelixErrorEnum.Success && caldelixDevisQuery.cabinet == cabinetId && caldelixDevisQuery.numPatient == clientId && caldelixDevisQuery.numDev == numDevis)
                    {
                        Devis1V3 devis1 = new Devis1V3();
                        Devis2V3 resultDevis2 = null;
                        DevisObsV3 resultDevisObs = null;

                        devis1 = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixDevis, Devis1V3>(caldelixDevisQuery);
                        if (devis1 != null)
                        {
                            // Each line costs two more file opens, one per companion file. Either
                            // lookup may return null, and the null is stored in the line as is.
                            resultDevis2 = getDevis2(caldelixDevisQuery.cabinet, caldelixDevisQuery.numPatient, caldelixDevisQuery.numDev, caldelixDevisQuery.numProp, caldelixDevisQuery.date, caldelixDevisQuery.numLigne);
                            resultDevisObs = getDevisObs(caldelixDevisQuery.cabinet, caldelixDevisQuery.numPatient, caldelixDevisQuery.numDev, caldelixDevisQuery.numProp, caldelixDevisQuery.date, caldelixDevisQuery.numLigne);
                        }

                        // In a do-while, continue jumps to the loop condition, which still holds
                        // for this record, so an unconvertible record is skipped and the walk
                        // moves on to the next one.
                        if (devis1 == null) continue;
                        // For records keyed (1,42,5,1,…,1), (1,42,5,1,…,2), (1,42,5,2,…,1) and
                        // then (1,42,6,…), the first two become lines of proposition 1. The third
                        // starts proposition 2, and the fourth ends the walk.
                        var devisProposition = devis.Propositions.Where(x => x.NumeroProposition == devis1.NumeroProposition).FirstOrDefault();
                        if (devis.Propositions.Count == 0 || devisProposition == null)
                        {
                            devisProposition = new DevisPropositionV3();
                            devis.Propositions.Add(devisProposition);
                        }

                        devisProposition.Lignes.Add(new DevisLigneV3 { Devis1 = devis1, Devis2 = resultDevis2, DevisObs = resultDevisObs });

                    }
                }
                while (rep == CaldelixErrorEnum.Success && caldelixDevisQuery.cabinet == cabinetId && caldelixDevisQuery.numPatient == clientId && caldelixDevisQuery.numDev == numDevis);
                //Fermeture du fichier
                aCaldelixMFile.Close();
                return devis;
            }
            catch (Exception ex)
            {
                _logger?.Error(@"Erreur sur getDevisByNumero", ex);
                return null;
            }
        }

        private List<DevisV3> getAllDevis()
        {
            // Each DevisV3 added here groups the consecutive records that share cabinet, patient
            // and quote number.
            List<DevisV3> result = new List<DevisV3>();
            try
            {
                CaldelixErrorEnum rep = CaldelixErrorEnum.Success;
                InteropBtrieve.caldelixDevis caldelixDevisQuery = new InteropBtrieve.caldelixDevis();
                CaldelixFileBase<InteropBtrieve.caldelixDevis> aCaldelixMFile = new CaldelixFileBase<InteropBtrieve.caldelixDevis>(CaldelixNetDALManager.FILE_DEVIS_DAT, _logger);
                //Ouverture du fichier en mode normal
                if ((CaldelixErrorEnum)aCaldelixMFile.Open((int)CaldelixOpenModeEnum.Normal) != CaldelixErrorEnum.Success)
                {
                    _logger?.Error(@"Erreur Open file:" + CaldelixNetDALManager.FILE_DEVIS_DAT);
                    return null;
                }



                // Typed zero values start the first GetGreater from the bottom of the key range.
                // The Int16 and UInt32 types match the struct fields that these variables are
                // later assigned from and compared with.
                Int16 cabinetId = 0;
                UInt32 clientId = 0;
                Int16 numDevis = 0;
                rep = aCaldelixMFile.Index(CaldelixOperationEnum.GetGreater, 0, ref caldelixDevisQuery, new Object[] { cabinetId, clientId, numDevis, caldelixDevisQuery.numProp, caldelixDevisQuery.date, caldelixDevisQuery.numLigne });
                // If the first search fails, as on an empty file, both loops are skipped and the
                // empty list is returned.
                if (rep == CaldelixErrorEnum.Success) { 
                do
                {
                    DevisV3 devis = new DevisV3();

                    // The group key is copied from the record currently held. That record is
                    // either the first one in the file or the one that ended the previous group's
                    // inner loop.
                    cabinetId = caldelixDevisQuery.cabinet;
                    clientId = caldelixDevisQuery.numPatient;
                    numDevis = caldelixDevisQuery.numDev;
                    // Date and line number are zeroed while the proposition number is kept. The
                    // first inner search is therefore keyed on the group prefix, the current
                    // proposition number, and zero date and line.
                    caldelixDevisQuery.date = 0;
                    caldelixDevisQuery.numLigne = 0;
                    do
                    {
                        

                        //Recherche du numDevis
                        rep = aCaldelixMFile.Index(CaldelixOperationEnum.GetGreater, 0, ref caldelixDevisQuery, new Object[] { cabinetId, clientId, numDevis, caldelixDevisQuery.numProp, caldelixDevisQuery.date, caldelixDevisQuery.numLigne });
                        // Lines built here carry only the converted DEVIS record. Devis2 and
                        // DevisObs stay null, unlike the lines from the single-quote lookup.
                        if (rep == CaldelixErrorEnum.Success && caldelixDevisQuery.cabinet == cabinetId && caldelixDevisQuery.numPatient == clientId && caldelixDevisQuery.numDev == numDevis)
                        {
                            Devis1V3 devis1 = new Devis1V3();

                            devis1 = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixDevis, Devis1V3>(caldelixDevisQuery);

                            // As in the single lookup, continue goes to the while test, so a
                            // record that fails to convert is skipped while the walk continues
                            // within the same quote.
                            if (devis1 == null) continue;
                            var devisProposition = devis.Propositions.Where(x => x.NumeroProposition == devis1.NumeroProposition).FirstOrDefault();
                            if (devis.Propositions.Count == 0 || devisProposition == null)
                            {
                                devisProposition = new DevisPropositionV3();
                                devis.Propositions.Add(devisProposition);
                            }

                            devisProposition.Lignes.Add(new DevisLigneV3 { Devis1 = devis1 });

                        }
                    }
                    while (rep == CaldelixErrorEnum.Success && caldelixDevisQuery.cabinet == cabinetId && caldelixDevisQuery.numPatient == clientId && caldelixDevisQuery.numDev == numDevis);
                    // Added once its inner loop ends, even if none of its records converted. The
                    // outer loop goes on while the last search succeeded, and the record that
                    // broke the inner loop seeds the next group.
                    result.Add(devis);
                }
                while (rep == CaldelixErrorEnum.Success);
                }
                //Fermeture du fichier
                aCaldelixMFile.Close();
                return result;
            }
            catch (Exception ex)
            {
                _logger?.Error(@"Erreur sur getDevisByNumero", ex);
                return null;
            }
        }
        /// <summary>
        /// Fonction privée permetant de récupérer un enregistrement dans le fichier DEVIS2.dat
        /// </summary>
        /// <param name="cabinetId">Le numéro du cabinet</param>
        /// <param name="clientId">Le numéro de patient</param>
        /// <param name="numDevis">Le numéro du devis</param>
        /// <param name="numPropo">Le numéro de la proposition</param>
        /// <param name="date">La date</param>
        /// <param name="numLigne">Le numéro de la ligne</param>
        /// <returns>Renvoi l'objet Devis2V3 ou null</returns>
        private Devis2V3 getDevis2(Int16 cabinetId, UInt32 clientId, Int16 numDevis, Int16 numPropo, Int32 date, Int16 numLigne)
        {
            try
            {

                InteropBtrieve.caldelixDevis2 caldelixDevisQuery = new InteropBtrieve.caldelixDevis2();
                CaldelixFileBase<InteropBtrieve.caldelixDevis2> aCaldelixMFile = new CaldelixFileBase<InteropBtrieve.caldelixDevis2>(CaldelixNetDALManager.FILE_DEVIS2_DAT, _logger);
                if ((CaldelixErrorEnum)aCaldelixMFile.Open((int)CaldelixOpenModeEnum.Normal) != CaldelixErrorEnum.Success)
                {
                    _logger?.Error(@"Erreur Open file:" + CaldelixNetDALManager.FILE_DEVIS2_DAT);
                    return null;
                }

                // Exact-match search on index 0 with the full six-part key of the DEVIS line. The
                // struct filled by the search is converted after the file is closed.
                aCaldelixMFile.Index(CaldelixOperationEnum.GetEqual, 0, ref caldelixDevisQuery, new Object[] { cabinetId, clientId, numDevis, numPropo, date, numLigne });
                aCaldelixMFile.Close();

                // The conversion result may be null, and the caller stores it in the line without
                // further checks.
                return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixDevis2, Devis2V3>(caldelixDevisQuery);
            }
            catch (Exception ex)
            {
                _logger?.Error(@"Erreur sur getDevis2", ex);
                return null;
            }
        }
        /// <summary>
        /// Fonction privée permetant de récupérer un enregistrement dans le fichier OBSDEVIS.DAT
        /// </summary>
        /// <param name="cabinetId">Le numéro du cabinet</param>
        /// <param name="clientId">Le numéro de patient</param>
        /// <param name="numDevis">Le numéro du devis</param>
        /// <param name="numPropo">Le numéro de la proposition</param>
        /// <param name="date">La date</param>
        /// <param name="numLigne">Le numéro de la ligne</param>
        /// <returns>Renvoi l'objet DevisObsV3 ou null</returns>
        private DevisObsV3 getDevisObs(Int16 cabinetId, UInt32 clientId, Int16 numDevis, Int16 numPropo, Int32 date, Int16 numLigne)
        {
            try
            {

                InteropBtrieve.caldelixDevisObservation caldelixDevisQuery = new InteropBtrieve.caldelixDevisObservation();
                CaldelixFileBase<InteropBtrieve.caldelixDevisObservation> aCaldelixMFile = new CaldelixFileBase<InteropBtrieve.caldelixDevisObservation>(CaldelixNetDALManager.FILE_OBSDEVIS_DAT, _logger);
                if ((CaldelixErrorEnum)aCaldelixMFile.Open((int)CaldelixOpenModeEnum.Normal) != CaldelixErrorEnum.Success)
                {
                    _logger?.Error(@"Erreur Open file:" + CaldelixNetDALManager.FILE_OBSDEVIS_DAT);
                    return null;
                }

                // Same exact-match pattern as getDevis2, applied to the observation file with the
                // same six-part key.
                aCaldelixMFile.Index(CaldelixOperationEnum.GetEqual, 0, ref caldelixDevisQuery, new Object[] { cabinetId, clientId, numDevis, numPropo, date, numLigne });
                aCaldelixMFile.Close();

                // Converted after closing the file. A null result is passed through to the
                // caller's line unchanged.
                return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixDevisObservation, DevisObsV3>(caldelixDevisQuery);
            }
            catch (Exception ex)
            {
                _logger?.Error(@"Erreur sur getDevisObs", ex);
                return null;
            }
        }

        #endregion

    }
}
