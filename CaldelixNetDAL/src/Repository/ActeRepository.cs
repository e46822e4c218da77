/*
 * Reads procedure families and procedure parameters from Btrieve data files and turns each raw
 * record into its V3 entity through CaldelixHelper.ConversionCaldelixToNet. Families are loaded
 * whole, either in one loop or split into slices that tasks convert, and can be filtered by
 * cabinet afterwards. Procedures are found either by walking key 1 of the parameter file from a
 * cabinet and family position, or by loading every record and filtering on NGAP or CCAM codes in
 * memory. The read methods log errors through the optional logger and return null on failure, so
 * callers must tell null apart from an empty list.
 */
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Repository
{
    public class ActeRepository : IGenericDataRepository<ActeParamV3>
    {
        /// <summary>
        /// May be null; every use goes through ?. so a missing logger only skips logging.
        /// </summary>
        private readonly ILogManager _logger;
        /// <summary>
        /// Number of slices getFamillesActesAsync splits the family records into; the last slice
        /// also takes the remainder.
        /// </summary>
        private const int NUMBER_OF_THREADS = 10;


        internal ActeRepository (ILogManager logger = null)
        {
            _logger = logger;
        }
        public bool Add(ActeParamV3 item)
        {
            return Add(ref item);
        }

        public bool Add(ref ActeParamV3 item)
        {
            throw new NotImplementedException();
        }

        public bool Remove(ActeParamV3 item)
        {
            throw new NotImplementedException();
        }

        public bool Update(ActeParamV3 item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// asynchrone version
        /// </summary>
        /// <returns></returns>
        public async Task<List<ActeFamilleV3>> getFamillesActesAsync()
        {
            try
            {
                List<caldelixFamilleActe> _listeFamActesV3 = CaldelixNetManager.GetAllRecords<caldelixFamilleActe>(CaldelixNetDALManager.FILE_FAMILLESACTES_DAT);

                var len = _listeFamActesV3.Count;
                // Integer division: with 25 records range is 2, giving slices 0–2, 2–4 … 16–18 and
                // a last slice 18–25; with fewer than 10 records range is 0, so only the last
                // slice holds anything.
                int range = len / NUMBER_OF_THREADS;

                var arTask = new Task<List<ActeFamilleV3>>[NUMBER_OF_THREADS];

                for (int i = 0; i < NUMBER_OF_THREADS; i++)
                {
                    // deb and fin are declared inside the loop so each lambda captures its own
                    // bounds.
                    var deb = i * range;
                    var fin = (i + 1 == NUMBER_OF_THREADS) ? len : (i + 1) * range;
                    // Awaiting StartNew yields the inner task made by Task.FromResult, already
                    // completed, so each slice is converted before the next loop pass starts and
                    // arTask holds finished tasks.
                    arTask[i] = await Task.Factory.StartNew(() =>
                    {
                        List<ActeFamilleV3> lch = new List<ActeFamilleV3>(fin-deb);

                        for (int k = deb; k < fin; k++)
                        {
                            lch.Add(CaldelixHelper.ConversionCaldelixToNet<caldelixFamilleActe, ActeFamilleV3>(_listeFamActesV3[k]));
                        }

                        return Task.FromResult(lch);
                    });
                }
                // WhenAll returns the lists in array order, so slices are appended in record
                // order.
                var result = await Task.WhenAll(arTask);
                List<ActeFamilleV3> returnListe = new List<ActeFamilleV3>();
                // The predicate always returns true, so All visits every list.
                result.All(x => { returnListe.AddRange(x); return true; });
                return returnListe;
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur sur getFamilles", e);
                return null;
            }
        }

        public async Task<List<ActeFamilleV3>> getFamillesActesByCabinetAsync(byte cabinet)
        {
            var lTemp = await getFamillesActesAsync();

            // ?. passes a null from a failed load through instead of throwing.
            return lTemp?.Where(fam => fam.NumeroCabinet == cabinet).ToList();
        }

        /// <summary>
        /// A null or empty record list gives an empty list; an exception gives null.
        /// </summary>
        public List<ActeFamilleV3> getFamillesActes()
        {
            List<ActeFamilleV3> L = new List<ActeFamilleV3>();
            try
            {
                List<caldelixFamilleActe> lTemp = CaldelixNetManager.GetAllRecords<caldelixFamilleActe>(CaldelixNetDALManager.FILE_FAMILLESACTES_DAT);
                if (lTemp != null && lTemp.Count >0)
                {
                    foreach (caldelixFamilleActe F in lTemp)
                    {
                        L.Add(CaldelixHelper.ConversionCaldelixToNet<caldelixFamilleActe, ActeFamilleV3>(F));
                    }
                }
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur sur getFamilles", e);
                return null;
            }
            return L;
        }

        /// <summary>
        /// Recupère les actes à partir du code Famille et du numéro de cabinet.
        /// </summary>
        /// <param name="codeFam">Code Père V3</param>
        /// <param name="cabinet">Code cabinet</param>
        /// <returns></returns>
        public List<ActeParamV3> getActes(string codeFam, ushort cabinet)
        {
            List<ActeParamV3> L = new List<ActeParamV3>();
            try
            {//file btrieve:
                CaldelixErrorEnum enumErreur = CaldelixErrorEnum.NONE;
                caldelixParamActe caldelixTrouve = new caldelixParamActe();

                CaldelixFileBase<caldelixParamActe> aFile = new CaldelixFileBase<caldelixParamActe>(CaldelixNetDALManager.FILE_ACTESPARAM_DAT, _logger);
                CaldelixErrorEnum iReturn = (CaldelixErrorEnum)aFile.Open();
                if (iReturn != CaldelixErrorEnum.NONE)
                {
                    _logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_ACTESPARAM_DAT);
                    return null;
                }
                // Positions on key 1 at the first record equal to (cabinet, codeFam); the loop
                // then steps with GetNext while both fields still match.
                enumErreur = aFile.Index(CaldelixOperationEnum.GetEqual, 1, ref caldelixTrouve, cabinet, codeFam);

                // new string over the whole Fam array keeps any padding, so codeFam must match it
                // character for character, length included, for anything to be returned.
                if (enumErreur == CaldelixErrorEnum.NONE && caldelixTrouve.cabinet == cabinet && string.Compare(new string(caldelixTrouve.Fam), codeFam) == 0)
                {
                    do
                    {
                        L.Add(CaldelixHelper.ConversionCaldelixToNet<caldelixParamActe, ActeParamV3>(caldelixTrouve));
                        enumErreur = aFile.Index(CaldelixOperationEnum.GetNext, 1, ref caldelixTrouve,  cabinet, codeFam);
                    } while (enumErreur == CaldelixErrorEnum.NONE && caldelixTrouve.cabinet == cabinet && string.Compare(new string(caldelixTrouve.Fam), codeFam) == 0);
                }

                aFile.Close();
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur sur getActes", e);
                return null;
            }

            return L;

        }

        /// <summary>
        /// Loads every parameter record and filters in memory by code and cabinet. With isNGAP,
        /// cdSS is compared after removing '\0' and trimming, so "AMI" matches a stored "AMI ";
        /// otherwise CodeCCAM only loses its '\0' characters, so trailing spaces prevent a match.
        /// </summary>
        public List<ActeParamV3> getActesFromCodes(List<string> LCodes, ushort cabinet, bool bypassStrTrim = false, bool isNGAP = false)
        {
            List<ActeParamV3> L = new List<ActeParamV3>();
            // Sets a static flag that affects every conversion through CaldelixHelper; it is reset on
            // both the success path and the error path.
            CaldelixHelper.bBypassStrTrim = bypassStrTrim;
            try
            {
                List<caldelixParamActe> lResultat;
                if (isNGAP)
                {
                    lResultat = CaldelixNetManager.GetAllRecords<caldelixParamActe>(CaldelixNetDALManager.FILE_ACTESPARAM_DAT).Where(Acte => LCodes.Contains(new string(Acte.cdSS.Where(x => x != '\0').ToArray()).Trim()) && Acte.cabinet == cabinet).ToList();
                }
                else
                {
                    lResultat = CaldelixNetManager.GetAllRecords<caldelixParamActe>(CaldelixNetDALManager.FILE_ACTESPARAM_DAT).Where(Acte => LCodes.Contains(new string(Acte.depasCMU.CodeCCAM.Where(x => x != '\0').ToArray())) && Acte.cabinet == cabinet).ToList();
                }
                if (lResultat != null)
                {
                    foreach (caldelixParamActe Acte in lResultat)
                    {
                        L.Add(CaldelixHelper.ConversionCaldelixToNet<caldelixParamActe, ActeParamV3>(Acte));
                    }
                }
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur sur getActesFromCodes", e);
                CaldelixHelper.bBypassStrTrim = false;
                return null;
            }
            CaldelixHelper.bBypassStrTrim = false;
            return L;
        }
    }
}
