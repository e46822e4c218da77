using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services
{
    public class ActeMultipleService : CaldelixGenericService<ActeParamMultipleV3>, IActeMultipleService
    {
        private readonly IActeService _acteService;

        public override Type BtrieveStructType => typeof(InteropBtrieve.caldelixParamActeMultiple);

        public override string BtrieveFileName => "paract.dat";

        private enum ActeParamKey
        {
            CabCode,
            CabFam
        }

        public ActeMultipleService(IBtrieveService caldelixService, IActeService acteService, ILogManager logger) : base(caldelixService, logger)
        {
            _acteService = acteService;
        }

        /// <summary>
        /// Lire les actes multiple du cabinet en paramètre
        /// </summary>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public async Task<List<ActeParamMultipleV3>> GetActesAsync(ushort cabinet)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(0);
                return await GetActesAsync(fileCaldelix, cabinet);
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }

        /// <summary>
        /// Lire les actes multiple du cabinet en paramètre en utilisant le paramètre CaldelixFileBase
        /// </summary>
        /// <param name="fileCaldelix"></param>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public async Task<List<ActeParamMultipleV3>> GetActesAsync(ICaldelixFileBase fileCaldelix, ushort cabinet)
        {
            return await GetActesWithoutKeyAsync(fileCaldelix, cabinet);
        }

        /// <summary>
        /// Utilsiation de la méthode sans utiliser d'indexe avec la présence systématique d'un index dans le fichier
        /// il y avait un pb lors de l'insertion d'un nouvel enregistrement : "detection of corrupted btrieve data files" --> dous utilisons cette méthode
        /// pour plus de détails : https://docs.microsoft.com/en-us/sql/btrieve/btrieve-update-for-detection-of-corrupted-btrieve-data-files?view=sql-server-ver15
        /// </summary>
        /// <param name="fileCaldelix"></param>
        /// <returns></returns>
        private async Task<List<ActeParamMultipleV3>> GetActesWithoutKeyAsync(ICaldelixFileBase fileCaldelix, ushort cabinet)
        {
            List<ActeParamMultipleV3> lstActes = new List<ActeParamMultipleV3>();
            try
            {
                // The whole file is scanned without an index and filtered in memory on the
                // cabinet, so the cost grows with the file size and not with the number of
                // matching records.
                var lst = GetBtrieveStructTypeList(fileCaldelix).Where(x => x is InteropBtrieve.caldelixParamActeMultiple multiple && multiple.cabinet == cabinet).ToList();
                if (lst != null)
                {
                    // Les actes multiple de type 7
                    lstActes = await CaldelixHelper.ListeConversionCaldelixToNetAsyncObject<InteropBtrieve.caldelixParamActeMultiple, ActeParamMultipleV3>(lst.Where(x => x is InteropBtrieve.caldelixParamActeMultiple multiple && multiple.code[0] == 7).ToList());

                    // traitement des actes de type 6
                    if (lstActes != null && lstActes.Count > 0)
                    {
                        // On récupère un codes d'acte compris dans un mutuelle code type 6
                        var codesThatAreInACombination = lstActes.SelectMany(x => ExtractActeCodes(x.Mutuel, 6));

                        // On lance la requete sur les actes et uniquement si on a des codes dans la mutuelle en question.
                        if (codesThatAreInACombination.Any())
                        {
                            // On récupère les actes du cabinet en question
                            var actes = await _acteService.GetActesAsync(cabinet);

                            // On sélectionne les actes qui ont le même code que ceux parsé dans la mutuelle
                            var actesThatAreInACombination = actes.Where(x => codesThatAreInACombination.Contains(x.CodeActeParam));

                            // Each multi-act keeps only the cabinet acts whose code appears in its
                            // own Mutuel, split into 6-character parts. For example, a Mutuel of
                            // 12 characters gives two codes, and only cabinet acts carrying one of
                            // those two codes are attached.
                            lstActes.ForEach(x =>
                            {
                                // On récupère la liste des codes
                                var codes = ExtractActeCodes(x.Mutuel, 6);

                                // On récupère les actes de notre liste d'actes du cabinet qui sont contenus dans la mutuelle
                                // que justement avec la liste des codes actes.
                                // Exemple:
                                // On a l'acte 9101700
                                // dans la mutuelle on a : 9101700CIAAPUE
                                // on récupère les codes dans la mutuelle --> on obtient CIA, APU, E
                                // on récupère les actes qui ont un code parmi CIA, APU et E on obtient: E, CIA, APU qui illustre la mutuelle
                                x.Actes = actesThatAreInACombination.Where(y => codes.Contains(y.CodeActeParam)).ToList();
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and null is returned rather than an empty list, so callers
                // must tell "no acts" (empty) apart from "read failed" (null).
                _logger?.Error($"{nameof(ActeMultipleService)}.GetActesAsync", e);
                return null;
            }

            return lstActes;
        }

        /// <summary>
        /// Utilisé pour extraire les codes à n caractère de type 6 portés par ActeParamMultipleV3.Mutuel
        /// On extrait les actes PARACT qui sont portés par ce code dans la mutuelle
        /// </summary>
        /// <param name="s"></param>
        /// <param name="partLength"></param>
        /// <returns></returns>
        private IEnumerable<string> ExtractActeCodes(string s, int partLength)
        {
            if (s != null && partLength > 0)
            {
                // The last part may be shorter than partLength. For example, a 14-character string
                // with a length of 6 yields parts at 0, 6 and 12 of lengths 6, 6 and 2, each
                // trimmed. A null string yields nothing.
                for (int i = 0; i < s.Length; i += partLength) yield return s.Substring(i, Math.Min(partLength, s.Length - i)).Trim();
            }
        }

        private async Task<List<ActeParamMultipleV3>> GetActesFromKey(ICaldelixFileBase fileCaldelix, ActeParamKey key, params object[] paramsKey)
        {
            try
            {
                return await GetAllAsync(fileCaldelix, (int)key, paramsKey);
            }
            catch (Exception e)
            {
                _logger?.Error($"{nameof(ActeMultipleService)}.GetActesFromKey", e);
                return null;
            }
        }

        //Utilisé par la factu V2
        public async Task<List<ActeParamMultipleV3>> getActesAsync(ushort cabinet)
        {
            // Cabinet 0 is refused with null before any file access.
            if (cabinet == 0)
                return null;

            List<ActeParamMultipleV3> lstActe = new List<ActeParamMultipleV3>();
            try
            {
                string file = _caldelixService.GetPathFile(GetFileName(BtrieveFileName, cabinet));
                // GetAllRecords is called through reflection with BtrieveStructType as the generic
                // argument. The cast to List<caldelixParamActeMultiple> holds only while
                // BtrieveStructType stays that struct.
                var lst = (List<InteropBtrieve.caldelixParamActeMultiple>)typeof(CaldelixNetManager).GetMethod("GetAllRecords").MakeGenericMethod(new[] { BtrieveStructType }).Invoke(null, new object[] { file });

                if (lst != null)
                {
                    var lstStruct = lst.Where(acte => acte.cabinet == cabinet).ToList();
                    // The converter is invoked through reflection with the list, no cancellation
                    // and a null third argument. The awaited cast requires it to return
                    // Task<List<ActeParamMultipleV3>>.
                    lstActe = await (Task<List<ActeParamMultipleV3>>)typeof(CaldelixHelper).GetMethod("ListeConversionCaldelixToNetAsync").MakeGenericMethod(new[] { BtrieveStructType, typeof(ActeParamMultipleV3) })
                                                .Invoke(null, new object[] { lstStruct, CancellationToken.None, null });
                }
            }
            catch (Exception e)
            {
                _logger?.Error($"{nameof(ActeMultipleService)}.getActesAsync", e);
                return null;
            }

            return lstActe;
        }

        private async Task<List<ActeParamMultipleV3>> getActesFromKey(ActeParamKey key, params object[] paramsKey)
        {
            try
            {
                int cabinet = -1;
                // paramsKey must hold exactly two values, the cabinet first (parsable as an int)
                // and the key value second. Anything else returns null without opening the file.
                if (paramsKey.Count() != 2 || !int.TryParse(paramsKey[0].ToString(), out cabinet)) return null;

                string file = _caldelixService.GetPathFile(GetFileName(BtrieveFileName, cabinet));
                int nbrs = CaldelixNetManager.GetNumberRecords(file);
                // An empty or unreadable file (record count below 1) returns null rather than an
                // empty list.
                if (nbrs < 1)
                    return null;

                List<InteropBtrieve.caldelixParamActeMultiple> lst = new List<InteropBtrieve.caldelixParamActeMultiple>();
                CaldelixFileBase<InteropBtrieve.caldelixParamActeMultiple> fileCaldelix = CaldelixNetManager.OpenFile<InteropBtrieve.caldelixParamActeMultiple>(file);
                InteropBtrieve.caldelixParamActeMultiple caldelix = default;
                int nb = 0;
                var res = CaldelixErrorEnum.Success;
                try
                {
                    do
                    {
                        // The first read positions on the first record greater than or equal to
                        // the key, and later reads step forward with GetNext.
                        res = paramsKey != null
                            ? fileCaldelix.Index(nb == 0 ? CaldelixOperationEnum.GetGreaterOrEqual : CaldelixOperationEnum.GetNext, (int)key, ref caldelix, paramsKey)
                            : fileCaldelix.Index(nb == 0 ? CaldelixOperationEnum.GetGreaterOrEqual : CaldelixOperationEnum.GetNext, (int)key, ref caldelix);

                        // On vérifie que l'on obtient bien les codes que l'on souhaite
                        if ((key == ActeParamKey.CabFam && new string(caldelix.Fam) != paramsKey[1].ToString()) ||
                            (key == ActeParamKey.CabCode && new string(caldelix.code).Trim(new char[] { ' ', '\n', '\0' }) != paramsKey[1].ToString()))
                            break;
                        // The loop stops on the first record whose family or trimmed code no
                        // longer matches the second key value, because index order keeps equal
                        // keys together.
                        lst.Add(caldelix);
                        nb++;
                    }
                    while (!EqualityComparer<InteropBtrieve.caldelixParamActeMultiple>.Default.Equals(caldelix, default) && nb < nbrs && res == CaldelixErrorEnum.Success);
                }
                catch (Exception e)
                {
                    // An exception here is only logged. res keeps its last value, so a partial
                    // list can still be converted when the last read had succeeded.
                    CaldelixNetManager.Logger?.Error($"{nameof(getActesFromKey)}", e);
                }
                finally
                {
                    if (fileCaldelix.IsOpen)
                        fileCaldelix.Close();
                }
                // Any non-success status from the final read, including end of file, discards the
                // whole list and yields null.
                lst = (res == CaldelixErrorEnum.Success) ? lst : null;

                if (res == CaldelixErrorEnum.Success)
                    return await (Task<List<ActeParamMultipleV3>>)typeof(CaldelixHelper).GetMethod("ListeConversionCaldelixToNetAsync").MakeGenericMethod(new[] { BtrieveStructType, typeof(ActeParamMultipleV3) })
                                                .Invoke(null, new object[] { lst, CancellationToken.None, null });
                else
                    return null;
            }
            catch (Exception e)
            {
                _logger?.Error($"{nameof(ActeMultipleService)}.getActesFromKey", e);
                return null;
            }
        }

        /// <summary>
        /// Supprimer les actes multiples du réseau en paramètre dans une transaction
        /// </summary>
        /// <param name="actes"></param>
        /// <returns></returns>
        public Task<bool> RemoveActesMultiple(params ActeParamMultipleV3[] actes)
        {
            return Task.Factory.StartNew(() =>
            {
                // BeginTransaction is found through reflection and receives Type.Missing, so its
                // optional parameter takes its default value. Its boolean result decides whether a
                // transaction must be stopped in finally.
                var bbeginTransaction = (bool)typeof(CaldelixNetManager).GetMethod("BeginTransaction").Invoke(null, new object[] { Type.Missing });
                bool isErrorInTransaction = false;
                ICaldelixFileBase fileCaldelixParam = null;
                try
                {
                    fileCaldelixParam = CreateOpenCaldelixFile(0);
                    int i = 0;
                    // Removal stops at the first failure. The index i in the log is the position
                    // of the failing act in the array.
                    foreach (var acte in actes)
                    {
                        var res = Remove(fileCaldelixParam, acte);
                        if (!res)
                        {
                            isErrorInTransaction = true;
                            CaldelixNetManager.Logger?.Error($"Impossible de supprimer l'acte {i} --> retour {res}");
                            break;
                        }
                        i++;
                    }

                    // With an empty array no removal runs and the result is true.
                    return !isErrorInTransaction;
                }
                catch
                {
                    isErrorInTransaction = true;
                    throw;
                }
                finally
                {
                    // StopTransaction receives the error flag so the deletions are rolled back on
                    // failure. It runs only when this call opened the transaction, and before the
                    // file is closed.
                    if (bbeginTransaction)
                        typeof(CaldelixNetManager).GetMethod("StopTransaction").Invoke(null, new object[] { isErrorInTransaction });

                    fileCaldelixParam?.Close();
                }
            });
        }
    }
}
