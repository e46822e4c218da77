/*
 * Gives typed create, read, update and delete access to one Btrieve file per subclass, where the
 * subclass names the file and the unmanaged structure type, and T is the .NET type the rest of the
 * program sees. The structure type is known only at run time, so every call into CaldelixFileBase,
 * CaldelixNetManager and CaldelixHelper goes through reflection, closing their generic types and
 * methods over BtrieveStructType. Most public operations come in pairs: one opens the cabinet's
 * file with CreateOpenCaldelixFile and closes it in finally, the other works on a file the caller
 * already opened, so several calls can share one handle and its current position. Records cross
 * between T and the structure through CaldelixHelper conversions. Remove and Update locate the
 * record through a key buffer that GetParamkeys cuts from the structure using the key layout in
 * InfoFile.
 */
using PeltaTro.EntitiesV3;
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CalbeVo.Diagnostic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// T needs a public parameterless constructor because CaldelixOperation builds an empty item
    /// with new T() when it is given null.
    /// </summary>
    public abstract class CaldelixGenericService<T> : ICaldelixGenericService<T> where T : class, new()
    {
        protected readonly ILogManager _logger;
        protected readonly IBtrieveService _caldelixService;

        protected BtrieveFileInfo _infoFile;
        /// <summary>
        /// Computed on first read with GetInfoFile for cabinet 1 and then cached; a null result is
        /// not cached, so each later read retries until the service is initialised and the file
        /// exists.
        /// </summary>
        public BtrieveFileInfo InfoFile => _infoFile ?? (_infoFile = GetInfoFile());

        /// <summary>
        /// Type that CaldelixFileBase&lt;&gt; and the CaldelixHelper conversions are closed over;
        /// instances must be marshallable, since GetParamkeys passes them to Marshal.SizeOf and
        /// StructureToPtr.
        /// </summary>
        public abstract Type BtrieveStructType { get; }
        /// <summary>
        /// May hold a {0:00} placeholder for the cabinet number; GetFileName fills it, e.g. cabinet
        /// 3 becomes 03.
        /// </summary>
        public abstract string BtrieveFileName { get; }


        public CaldelixGenericService(IBtrieveService caldelixService, ILogManager logger)
        {
            _logger = logger;
            _caldelixService = caldelixService;
        }


        /// <summary>
        /// Returns null both when the service is not initialised and when the resolved path does
        /// not exist, so callers must handle null. A name with the {0:00} placeholder is passed
        /// unformatted to GetPathFile together with the cabinet number, any other name with 0.
        /// </summary>
        public BtrieveFileInfo GetInfoFile(int cabinet = 1)
        {
            if (_caldelixService.IsInit)
            {
                var path = string.Empty;
                if (BtrieveFileName.Contains("{0:00}"))
                {
                    path = _caldelixService.GetPathFile(BtrieveFileName, cabinet);
                }
                else
                {
                    path = _caldelixService.GetPathFile(BtrieveFileName, 0);
                }
                if (System.IO.File.Exists(path))
                {
                    return _caldelixService.GetInfoFileBtrieve(path);
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
        /// <summary>
        /// Reads the statistics of an already open file by invoking GetInfoFile on CaldelixFileBase
        /// closed over BtrieveStructType; fileCaldelix must be an instance of that closed type, or
        /// the reflected call throws.
        /// </summary>
        public BtrieveFileInfo GetInfoFile(ICaldelixFileBase fileCaldelix)
        {
            return (BtrieveFileInfo)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("GetInfoFile").Invoke(fileCaldelix, null);
        }


        /// <summary>
        /// Retourne tous les enregistrements du fichier Btrieve.
        /// </summary>
        public virtual async Task<List<T>> GetAllAsync(int cabinet = 0)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);
                return await GetAllAsync(fileCaldelix);
            }
            catch (Exception) { throw; }
            finally
            {
                // The open happens inside try, so the file is closed even when reading or
                // converting fails; if the open itself throws, fileCaldelix is still null and the
                // null-conditional call skips Close.
                fileCaldelix?.Close();
            }
        }
        /// <summary>
        /// Reads every record of the file by path, without opening a CaldelixFileBase, and converts the
        /// records to T.
        /// </summary>
        public virtual async Task<List<T>> GetAllAsync(CancellationToken token, int cabinet = 0, IProgress<int> progress = null)
        {
            // The cabinet is put into the name here by GetFileName, so GetPathFile receives an
            // already formatted name and 0.
            var cheminFichier = _caldelixService.GetPathFile(GetFileName(BtrieveFileName, cabinet), 0);
            // The raw list is passed as an object, so its type must match what
            // ListeConversionCaldelixToNetAsync expects for BtrieveStructType.
            var listeCaldelix = typeof(CaldelixNetManager).GetMethod("GetAllRecords").MakeGenericMethod(BtrieveStructType).Invoke(null, new object[] { cheminFichier });
            // The reflected conversion returns its Task<List<T>> typed as object, so it is cast
            // before being awaited.
            var liste = await (Task<List<T>>)typeof(CaldelixHelper).GetMethod("ListeConversionCaldelixToNetAsync").MakeGenericMethod(BtrieveStructType, typeof(T)).Invoke(null, new object[] { listeCaldelix, CancellationToken.None, null });
            return liste;
        }

        public virtual List<T> GetAll(int cabinet = 0)
        {
            // Runs the async read on a thread-pool thread and blocks until it ends; a failure
            // surfaces as an AggregateException thrown by Wait.
            var task = Task.Run(async () => { return await GetAllAsync(cabinet); });
            task.Wait();
            return task.Result;
        }


        /// <summary>
        /// Collects raw structures, boxed as object, through reflected calls to Index on an open
        /// file. Without key values it walks the file with StepFirst then StepNext; with key values
        /// it seeks GetEqual on key number cle, then GetNext, and stops at the first record whose
        /// key buffer differs from the first match, so it returns all duplicates of one key value.
        /// Returns null when the record count is unknown or below 1.
        /// </summary>
        protected List<object> GetBtrieveStructTypeList(ICaldelixFileBase fileCaldelix, int cle = 0, params object[] keyValues)
        {
            // The record count bounds the loop, so at most NumberRecords Index calls are made even
            // if no end-of-file status ever arrives.
            var nbRecord = GetInfoFile(fileCaldelix)?.NumberRecords;
            if (!nbRecord.HasValue || nbRecord < 1)
            {
                _logger?.Warning("CaldelixGenericService.GetAllAsync - Unable to get reocrds count!");
                return null;
            }
            var liste = new List<object>();
            var propkey = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetProperty("BinaryKey");
            var methodIndex = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) });
            var caldelixErr = CaldelixErrorEnum.Success;
            int i = 0;
            byte[] previousKeys = null;
            // Only EndOfFile, AbsentKeyNumber or reaching the count end the loop; any other error
            // status just skips the add, and the next pass issues StepNext or GetNext, because i
            // counts attempts, not records added.
            while (
                caldelixErr != CaldelixErrorEnum.AbsentKeyNumber
                && caldelixErr != CaldelixErrorEnum.EndOfFile
                && i < nbRecord.Value
                )
            {
                object[] param = null;

                if (keyValues != null && keyValues.Count() > 0)
                {
                    // Each pass creates a fresh structure because Index fills it through a by-ref
                    // parameter; Invoke writes the filled value back into param[2], which is what
                    // gets added.
                    param = new object[] { i == 0 ? CaldelixOperationEnum.GetEqual : CaldelixOperationEnum.GetNext, cle, Activator.CreateInstance(this.BtrieveStructType), keyValues };
                }
                else
                {
                    param = new object[] { i == 0 ? CaldelixOperationEnum.StepFirst : CaldelixOperationEnum.StepNext, cle, Activator.CreateInstance(this.BtrieveStructType), keyValues };
                }

                caldelixErr = (CaldelixErrorEnum)methodIndex.Invoke(fileCaldelix, param);
                if (caldelixErr == CaldelixErrorEnum.Success)
                {
                    var newPreviousKeys = (byte[])propkey.GetValue(fileCaldelix);
                    if (keyValues != null && keyValues.Count() > 0 && i < 1)
                    {
                        // Only the first keyed match captures previousKeys; during an unkeyed walk
                        // it stays null, so no comparison is made.
                        previousKeys = (byte[])propkey.GetValue(fileCaldelix);
                    }

                    if (previousKeys != null)
                    {
                        // Example: with stored keys A, A, B and key value A, GetEqual returns the
                        // first A, GetNext the second A whose key matches and is added, then B
                        // differs and the loop breaks with two records.
                        if (!StructuralComparisons.StructuralEqualityComparer.Equals(newPreviousKeys, previousKeys)) break;
                    }

                    liste.Add(param[2]);
                }
                i++;
            }
            return liste;
        }
        public async Task<List<T>> GetAllAsync(ICaldelixFileBase fileCaldelix, int cle = 0, params object[] keyValues)
        {
            // Stays an empty list when GetBtrieveStructTypeList returns null, so this overload
            // never returns null; the file is left open for the caller to close.
            var liste = new List<T>(10000);

            // On récupère la listeCaldelix de structures...
            var listeCaldelix = GetBtrieveStructTypeList(fileCaldelix, cle, keyValues);

            // On convertit la listeCaldelix en listeTyped.
            if (listeCaldelix != null)
            {
                // Uses the conversion overload that takes a list of object, since the raw list is
                // boxed structures.
                liste = await (Task<List<T>>)typeof(CaldelixHelper).GetMethod("ListeConversionCaldelixToNetAsyncObject").MakeGenericMethod(BtrieveStructType, typeof(T)).Invoke(null, new object[] { listeCaldelix, CancellationToken.None, null });
            }

            return liste;
        }

        public virtual T GetSingle(params object[] keyValues)
        {
            // Looks up key number 0 in cabinet 0.
            return GetSingleKey(0, 0, keyValues);
        }
        public virtual T GetSingleKey(int cle, int cabinet, params object[] keyValues)
        {
            // Returns default(T) without opening any file when no key values are given, InfoFile
            // is null, or key number cle is absent from its key list; InfoFile is always read for
            // cabinet 1, whatever the cabinet argument.
            if (keyValues == null || keyValues.Length == 0 || InfoFile == null || !InfoFile.Keys.Any(x => x.NumKey == cle))
            {
                return default(T);
            }

            var resultTyped = default(T);
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);
                resultTyped = GetSingleKey(fileCaldelix, cle, keyValues);
                return resultTyped;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a default(T) result means either not
                // found or failure.
                _logger?.Error($"CaldelixGenericService.GetSingleKey - Erreur innatendu.", ex, false);
                return resultTyped;
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }
        /// <summary>
        /// One GetEqual on key number cle, with the caller's key values passed as the object[] key
        /// argument; any other status, not found included, is logged as an error and yields
        /// default(T).
        /// </summary>
        public virtual T GetSingleKey(ICaldelixFileBase fileCaldelix, int cle, params object[] keyValues)
        {
            var resultTyped = default(T);
            object[] param = new object[] { CaldelixOperationEnum.GetEqual, cle, Activator.CreateInstance(this.BtrieveStructType), keyValues };
            var retour = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) }).Invoke(fileCaldelix, param);
            if (retour == CaldelixErrorEnum.Success)
            {
                resultTyped = (T)typeof(CaldelixHelper).GetMethod("ConversionCaldelixToNet").MakeGenericMethod(BtrieveStructType, typeof(T)).Invoke(null, new[] { param[2] });
            }
            else
            {
                _logger?.Error($"CaldelixGenericService: Erreur sur GetSingle: {retour}, fichier: {BtrieveFileName}, clé: {cle}");
            }

            return resultTyped;
        }


        public virtual bool Add(ICaldelixFileBase fileCaldelix, T item)
        {
            var record = typeof(CaldelixHelper).GetMethod("ConversionNetToCaldelix").MakeGenericMethod(typeof(T), BtrieveStructType).Invoke(null, new object[] { item });
            // Uses the two-argument Index overload with Insert and no key number; reflection
            // exceptions propagate, while non-success statuses are logged and turned into false.
            CaldelixErrorEnum retour = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), BtrieveStructType.MakeByRefType() }).Invoke(fileCaldelix, new[] { CaldelixOperationEnum.Insert, record });
            if (retour != CaldelixErrorEnum.Success)
            {
                _logger?.Error($"CaldelixGenericService: Erreur sur Add: {retour}, fichier: {BtrieveFileName}");
            }
            return retour == CaldelixErrorEnum.Success;
        }
        public virtual bool Add(T item, int cabinet = 0)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);
                // Opens the cabinet's file, inserts, and closes in finally; exceptions from
                // opening or inserting reach the caller.
                return Add(fileCaldelix, item);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }



        /// <summary>
        /// Delete acts on the current position, so the record is first located with GetEqual on the
        /// key built from item. The converted record receives the one found and is then passed to Delete.
        /// </summary>
        public virtual bool Remove(ICaldelixFileBase fileCaldelix, T item, int cle = 0)
        {
            var record = typeof(CaldelixHelper).GetMethod("ConversionNetToCaldelix").MakeGenericMethod(typeof(T), BtrieveStructType).Invoke(null, new object[] { item });
            #region Param by key
            // The first attempt builds the key with zero bytes in string segments turned into
            // spaces; the key is then passed as a single byte-array element rather than as
            // separate values.
            var paramkeys = GetParamkeys(record, cle);
            var methodIndex = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) });
            CaldelixErrorEnum retour = (CaldelixErrorEnum)methodIndex.Invoke(fileCaldelix, new[] { CaldelixOperationEnum.GetEqual, cle, record, new object[] { paramkeys } });

            #region Param by key number
            // When the file reports AbsentKeyNumber, the lookup is retried on the same key number
            // with the raw, unpadded key bytes.
            if (retour == CaldelixErrorEnum.AbsentKeyNumber)
            {
                paramkeys = GetParamkeys(record, cle, false);
                retour = (CaldelixErrorEnum)methodIndex.Invoke(fileCaldelix, new[] { CaldelixOperationEnum.GetEqual, cle, record, new object[] { paramkeys } });
            }
            #endregion

            if (retour == CaldelixErrorEnum.Success)
            {
                retour = (CaldelixErrorEnum)methodIndex.Invoke(fileCaldelix, new[] { CaldelixOperationEnum.Delete, cle, record, new object[] { paramkeys } });
                if (retour != CaldelixErrorEnum.Success)
                {
                    _logger?.Error($"CaldelixGenericService: Erreur sur Remove (GETEQ): {retour}, fichier: {BtrieveFileName}, clé: {cle}");
                }
            }
            else
            {
                _logger?.Error($"CaldelixGenericService: Erreur sur Remove: {retour}, fichier: {BtrieveFileName}, clé: {cle}");
            }
            #endregion
            return retour == CaldelixErrorEnum.Success;
        }
        public virtual bool Remove(T item, int cle = 0, int cabinet = 0)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);
                // Removes by key number cle in the cabinet's file and closes it in finally;
                // exceptions are rethrown.
                return Remove(fileCaldelix, item, cle);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }


        /// <summary>
        /// The lookup reads into a fresh structure so that record keeps the new values. Update then
        /// writes record over the record positioned by GetEqual.
        /// </summary>
        public virtual bool Update(ICaldelixFileBase fileCaldelix, T item, int cle = 0)
        {
            var record = typeof(CaldelixHelper).GetMethod("ConversionNetToCaldelix").MakeGenericMethod(typeof(T), BtrieveStructType).Invoke(null, new object[] { item });

            // Same two-step lookup as Remove: space-padded key first, raw bytes when
            // AbsentKeyNumber comes back.
            var paramkeys = GetParamkeys(record, cle);
            var methodIndex = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) });
            CaldelixErrorEnum retour = (CaldelixErrorEnum)methodIndex.Invoke(fileCaldelix, new[] { CaldelixOperationEnum.GetEqual, cle, Activator.CreateInstance(BtrieveStructType), new object[] { paramkeys } });

            #region Param by key number
            if (retour == CaldelixErrorEnum.AbsentKeyNumber)
            {
                paramkeys = GetParamkeys(record, cle, false);
                retour = (CaldelixErrorEnum)methodIndex.Invoke(fileCaldelix, new[] { CaldelixOperationEnum.GetEqual, cle, Activator.CreateInstance(BtrieveStructType), new object[] { paramkeys } });
            }
            #endregion

            if (retour == CaldelixErrorEnum.Success)
            {
                // record is built entirely from item, so every field of item, not only the changed
                // ones, is written over the stored record.
                retour = (CaldelixErrorEnum)methodIndex.Invoke(fileCaldelix, new[] { CaldelixOperationEnum.Update, cle, record, new object[] { paramkeys } });
                if (retour != CaldelixErrorEnum.Success)
                {
                    _logger?.Error($"CaldelixGenericService: Erreur sur Update (GETEQ): {retour}, fichier: {BtrieveFileName}, clé: {cle}");
                }
            }
            else
            {
                _logger?.Error($"CaldelixGenericService: Erreur sur Update: {retour}, fichier: {BtrieveFileName}, clé: {cle}");
            }
            return retour == CaldelixErrorEnum.Success;
        }
        public virtual bool Update(T item, int cle = 0, int cabinet = 0)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);
                // Opens the cabinet's file, updates by key number cle and closes it in finally;
                // exceptions are rethrown.
                return Update(fileCaldelix, item, cle);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fileCaldelix?.Close();
            }

        }


        /// <summary>
        /// Runs any Index operation with key number cle, using item converted to the structure as
        /// the in/out buffer. On Success the structure written back into param[2] is converted to
        /// T, so a Get operation returns the record found; on any other status the result is
        /// default(T) and an error is logged.
        /// </summary>
        public virtual T CaldelixOperation(ICaldelixFileBase fileCaldelix, CaldelixOperationEnum ope, int cle, T item, params object[] keyValues)
        {
            T itemTyped = default(T);
            if (item == null)
            {
                item = new T();
            }
            var record = typeof(CaldelixHelper).GetMethod("ConversionNetToCaldelix").MakeGenericMethod(typeof(T), BtrieveStructType).Invoke(null, new object[] { item });
            var paramType = new Type[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) };
            var param = new object[] { ope, cle, record, keyValues };
            CaldelixErrorEnum retour = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", paramType).Invoke(fileCaldelix, param);
            if (retour == CaldelixErrorEnum.Success)
            {
                itemTyped = (T)typeof(CaldelixHelper).GetMethod("ConversionCaldelixToNet").MakeGenericMethod(BtrieveStructType, typeof(T)).Invoke(null, new[] { param[2] });
            }
            else
            {
                _logger?.Error($"CaldelixGenericService: Erreur sur CaldelixOperation: {retour}, fichier: {BtrieveFileName}, clé: {cle}");
            }
            return itemTyped;
        }
        /// <summary>
        /// Caller supplies the structure directly and no conversion takes place; W must be
        /// BtrieveStructType for the reflected Index to accept the argument. Returns the structure
        /// as Index left it, or default(W) on failure.
        /// </summary>
        public virtual W CaldelixOperation<W>(ICaldelixFileBase fileCaldelix, CaldelixOperationEnum ope, int cle, W item, params object[] keyValues) where W : struct
        {
            var paramType = new Type[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) };
            var param = new object[] { ope, cle, item, keyValues };
            CaldelixErrorEnum resultat = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", paramType).Invoke(fileCaldelix, param);
            if (resultat != CaldelixErrorEnum.Success)
            {
                _logger?.Error($"CaldelixGenericService<>: Erreur sur CaldelixOperation<>: {resultat}, fichier: {BtrieveFileName}, clé: {cle}");
                return default(W);
            }
            return (W)param[2];
        }


        protected string GetFileName(string name, int cabinet)
        {
            // Formats only when cabinet is positive and the name holds the placeholder; cabinet 7
            // gives 07, while cabinet 0 returns the name unchanged, placeholder included.
            if (cabinet > 0 && name.Contains("{0:00}"))
            {
                return string.Format(name, cabinet);
            }
            return name;
        }

        /// <summary>
        /// Builds and opens a CaldelixFileBase for the structure type, and throws when Open does not
        /// return Success. Callers close the returned file in finally blocks.
        /// </summary>
        protected ICaldelixFileBase CreateOpenCaldelixFile(int cabinet = 0)
        {
            // The cabinet is already in the name, so GetPathFile receives 0.
            var path = _caldelixService.GetPathFile(GetFileName(BtrieveFileName, cabinet), 0);

            var objfileCaldelix = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetConstructor(new Type[] { typeof(string), typeof(ILogManager) }).Invoke(new object[] { path, _logger });
            // Open is called with 0 and its int status compared to Success; on failure the error
            // is logged and a mapped exception is thrown, so callers never receive an unopened
            // file.
            int retour = (int)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Open").Invoke(objfileCaldelix, new object[] { 0 });
            if (retour != (int)CaldelixErrorEnum.Success)
            {
                _logger?.Error($"CaldelixGenericService: Erreur open file {path}");
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)retour, $"CaldelixGenericService: Erreur open file {path}");
            }
            return objfileCaldelix as ICaldelixFileBase;
        }

        /// <summary>
        /// Builds the key buffer for key number cle from a structure: the structure is marshalled
        /// to a byte array, then each segment of that key is copied in turn from its 1-based
        /// Position for Length bytes, and segments of length 0 are skipped. Example: segments at
        /// positions 1 and 11 with lengths 4 and 2 give a 6-byte buffer holding bytes 0 to 3, then
        /// bytes 10 and 11.
        /// </summary>
        protected byte[] GetParamkeys(object item, int cle, bool replaceEndStringBySpace = true)
        {
            int rawsize = Marshal.SizeOf(item);

            byte[] arData = new byte[rawsize];
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.StructureToPtr(item, buffer, true);
            Marshal.Copy(buffer, arData, 0, rawsize);
            Marshal.FreeHGlobal(buffer);

            // InfoFile must be non-null here; it holds the key layout read for cabinet 1.
            List<BtrieveKey> infos = InfoFile.Keys.Where(x => x.NumKey == cle && x.Length > 0).ToList();
            int length = infos.Sum(x => x.Length);

            byte[] arParamKeys = new byte[length];
            int pos = 0;
            infos.ForEach(x =>
            {
                // Every zero byte in a String segment, not only trailing ones, becomes a space
                // (32); for example A, B, 0, 0 becomes A, B, space, space. Other types, or a false
                // flag, are copied byte for byte.
                if (x.TypeData == TypeDataBtrieve.String && replaceEndStringBySpace)
                {
                    var keys = new byte[x.Length];

                    Array.Copy(arData, x.Position - 1, keys, 0, x.Length);
                    Array.Copy(keys.Select(y => y == 0 ? Convert.ToByte(32) : y).ToArray(), 0, arParamKeys, pos, keys.Length);
                }
                else
                {
                    Array.Copy(arData, x.Position - 1, arParamKeys, pos, x.Length);
                }
                // pos advances by each segment's length, so segments are packed back to back in
                // InfoFile order.
                pos = pos + x.Length;
            });
            return arParamKeys;
        }

    }
}
