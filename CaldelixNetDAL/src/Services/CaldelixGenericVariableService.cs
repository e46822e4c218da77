/*
 * Adds write operations that take an explicit record length, for Btrieve files whose records vary
 * in size. The native struct type is known only at run time through BtrieveStructType, so every
 * conversion and every call to CaldelixFileBase<>.Index goes through reflection. The overloads
 * without a file argument open the cabinet's file, delegate to the overload that takes an open
 * file, and close it in finally. Update and Remove first position on the record with GetEqual and
 * retry once with differently built keys when the key is reported invalid. Only then do they apply
 * the update or delete.
 */
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Linq;
using System.Reflection;

namespace CaldelixNetDAL.Services
{
    public abstract class CaldelixGenericVariableService<T> : CaldelixGenericService<T>
        where T : class, new()
    {
        public CaldelixGenericVariableService(Abstract.IBtrieveService caldelixService, ILogManager logger)
            : base(caldelixService, logger)
        { }

        /// <summary>
        /// Permet d'enregistrer un objet dans le fichier btrieve associé
        /// </summary>
        /// <param name="fileCaldelix">Fichier à ouvrir</param>
        /// <param name="item">Item sur lequel l'opération seras appliquée</param>
        /// <param name="length">Longueur de l'enregistrement</param>
        /// <returns>true si ok sinon false</returns>
        protected bool Add(ICaldelixFileBase fileCaldelix, T item, int length)
        {
            // Converts the entity into a boxed native struct of type BtrieveStructType, which then
            // serves as the record buffer for the native call.
            var result = typeof(CaldelixHelper).GetMethod(nameof(CaldelixHelper.ConversionNetToCaldelix))
            .MakeGenericMethod(typeof(T), BtrieveStructType)
            .Invoke(null, new object[] { item });

            // Index is looked up by its exact signature (operation, key number, length, ref
            // struct, key values), with MakeByRefType matching the ref parameter. An insert uses
            // key 0, the caller's length and no key values.
            var caldelixEnum = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new Type[] { typeof(CaldelixOperationEnum), typeof(int), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) })
                .Invoke(fileCaldelix, new object[] { CaldelixOperationEnum.Insert, (int)0, length, result, new object[] { } });

            // A failed insert is only logged; the caller learns of it through the false return.
            if (caldelixEnum != CaldelixErrorEnum.Ok)
                _logger?.Error($"CaldelixGenericVariableService: Erreur sur Add: {caldelixEnum}, fichier: {BtrieveFileName}");

            return caldelixEnum == CaldelixErrorEnum.Ok;
        }

        /// <summary>
        /// Permet d'enregistrer un objet dans le fichier btrieve associé
        /// </summary>
        /// <param name="item">Item sur lequel l'opération seras appliquée</param>
        /// <param name="length">Longueur de l'enregistrement</param>
        /// <param name="cabinet">Numéro du cabinet associé</param>
        /// <returns>true si ok sinon false</returns>
        protected bool Add(T item, int length, int cabinet = 0)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);

                return Add(fileCaldelix, item, length);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs whether Add returns or throws. The null check covers a failure inside
                // CreateOpenCaldelixFile, before any file was open.
                fileCaldelix?.Close();
            }
        }

        /// <summary>
        /// Permet de mettre à jour un objet dans le fichier btrieve associé
        /// </summary>
        /// <param name="fileCaldelix">Fichier à ouvrir</param>
        /// <param name="item">Item sur lequel l'opération seras appliquée</param>
        /// <param name="length">Longueur de l'enregistrement</param>
        /// <param name="cle">Index de la clé</param>
        /// <returns>true si ok sinon false</returns>
        protected bool Update(ICaldelixFileBase fileCaldelix, T item, int length, int cle = 0)
        {
            var result = typeof(CaldelixHelper).GetMethod(nameof(CaldelixHelper.ConversionNetToCaldelix))
                                  .MakeGenericMethod(typeof(T), BtrieveStructType)
                                  .Invoke(null, new object[] { item });
            // Builds the values of key number cle from the converted record; these values locate
            // the stored record that will be replaced.
            var keys = GetParamkeys(result, cle);
            
            MethodInfo caldelixMethod = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new Type[] { typeof(CaldelixOperationEnum), typeof(int), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) });
            // GetEqual reads into a fresh struct instance with a 32768-byte buffer length.
            // Reflection writes the ref result back into the argument array, not into result, so
            // the converted record stays intact for the update.
            var caldelixEnum = (CaldelixErrorEnum)caldelixMethod.Invoke(fileCaldelix, new object[] { CaldelixOperationEnum.GetEqual, cle, 32768, Activator.CreateInstance(BtrieveStructType), new object[] { keys } });

            // When the first key form is rejected, the keys are rebuilt with GetParamkeys' third
            // argument set to false and the lookup is tried once more.
            if (caldelixEnum == CaldelixErrorEnum.KeyOrPositionIsInvalid)
            {
                keys = GetParamkeys(result, cle, false);
                caldelixEnum = (CaldelixErrorEnum)caldelixMethod.Invoke(fileCaldelix, new object[] { CaldelixOperationEnum.GetEqual, cle, 32768, Activator.CreateInstance(BtrieveStructType), new object[] { keys } });
            }

            // The update applies to the record GetEqual just positioned on and writes length bytes
            // of the converted item under the same key number.
            if (caldelixEnum == CaldelixErrorEnum.Ok)
            {
                caldelixEnum = (CaldelixErrorEnum)caldelixMethod.Invoke(fileCaldelix, new object[] { CaldelixOperationEnum.Update, cle, length, result, new object[] { keys } });
                if (caldelixEnum != CaldelixErrorEnum.Ok)
                    _logger?.Error($"CaldelixGenericVariableService: Erreur sur Update (GETEQ): {caldelixEnum}, fichier: {BtrieveFileName}, clé: {cle}");
            }
            else
                _logger?.Error($"CaldelixGenericVariableService: Erreur sur Update: {caldelixEnum}, fichier: {BtrieveFileName}, clé: {cle}");

            // True only when both the lookup and the update returned Ok.
            return caldelixEnum == CaldelixErrorEnum.Ok;
        }

        /// <summary>
        /// Permet de mettre à jour un objet dans le fichier btrieve associé
        /// </summary>
        /// <param name="item">Item sur lequel l'opération seras appliquée</param>
        /// <param name="length">Longueur de l'enregistrement</param>
        /// <param name="cle">Index de la clé</param>
        /// <param name="cabinet">Numéro du cabinet associé</param>
        /// <returns>true si ok sinon false</returns>
        protected bool Update(T item, int length, int cle = 0, int cabinet = 0)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);

                return Update(fileCaldelix, item, length, cle);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the file whether Update returns or throws; nothing is closed if opening
                // itself failed.
                fileCaldelix?.Close();
            }
        }

        /// <summary>
        /// Permet de supprimer un objet dans le fichier btrieve associé
        /// </summary>
        /// <param name="fileCaldelix">Fichier à ouvrir</param>
        /// <param name="item">Item sur lequel l'opération seras appliquée</param>
        /// <param name="cle">Index de la clé</param>
        /// <returns>true si ok sinon false</returns>
        protected bool Remove(ICaldelixFileBase fileCaldelix, T item, int cle = 0)
        {
            var result = typeof(CaldelixHelper).GetMethod(nameof(CaldelixHelper.ConversionNetToCaldelix))
                                  .MakeGenericMethod(typeof(T), BtrieveStructType)
                                  .Invoke(null, new object[] { item });
            // Key values for the delete come from the converted item, so the item only needs the
            // fields that make up key cle.
            var keys = GetParamkeys(result, cle);

            MethodInfo caldelixMethod = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new Type[] { typeof(CaldelixOperationEnum), typeof(int), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) });
            var caldelixEnum = (CaldelixErrorEnum)caldelixMethod.Invoke(fileCaldelix, new object[] { CaldelixOperationEnum.GetEqual, cle, 32768, Activator.CreateInstance(BtrieveStructType), new object[] { keys } });

            // Same retry as Update: if the key is reported invalid, it is rebuilt with the
            // alternate form and looked up again.
            if (caldelixEnum == CaldelixErrorEnum.KeyOrPositionIsInvalid)
            {
                keys = GetParamkeys(result, cle, false);
                caldelixEnum = (CaldelixErrorEnum)caldelixMethod.Invoke(fileCaldelix, new object[] { CaldelixOperationEnum.GetEqual, cle, 32768, Activator.CreateInstance(BtrieveStructType), new object[] { keys } });
            }

            if (caldelixEnum == CaldelixErrorEnum.Ok)
            {
                // Delete acts on the record positioned by GetEqual, passing 32768 as the length
                // and the converted item as the buffer.
                caldelixEnum = (CaldelixErrorEnum)caldelixMethod.Invoke(fileCaldelix, new object[] { CaldelixOperationEnum.Delete, cle, 32768, result, new object[] { keys } });
                if (caldelixEnum != CaldelixErrorEnum.Ok)
                    _logger?.Error($"CaldelixGenericVariableService: Erreur sur Remove (GETEQ): {caldelixEnum}, fichier: {BtrieveFileName}, clé: {cle}");
            }
            else
                _logger?.Error($"CaldelixGenericVariableService: Erreur sur Remove: {caldelixEnum}, fichier: {BtrieveFileName}, clé: {cle}");

            return caldelixEnum == CaldelixErrorEnum.Ok;
        }

        /// <summary>
        /// Unlike GetSingleKey, this lets exceptions reach the caller, after closing the file.
        /// </summary>
        public override bool Remove(T item, int cle = 0, int cabinet = 0)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);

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
        /// Returns null (the default of the class type T) without touching the file when no key
        /// values are given or the file info declares no key numbered cle.
        /// </summary>
        public override T GetSingleKey(int cle, int cabinet, params object[] keyValues)
        {
            T result = default(T);

            if (keyValues == null
              || keyValues.Length == 0
              || !InfoFile.Keys.Any(x => x.NumKey == cle))
                return default(T);

            ICaldelixFileBase fileCaldelix = null;

            try
            {
                fileCaldelix = CreateOpenCaldelixFile(cabinet);

                // The argument array is kept in a variable because reflection stores the ref
                // output in param[3]; after the call that slot holds the record found.
                var param = new object[] { CaldelixOperationEnum.GetEqual, cle, 32768, Activator.CreateInstance(BtrieveStructType), keyValues };
                var eBtrieve = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new Type[] { typeof(CaldelixOperationEnum), typeof(int), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) })
                                                      .Invoke(fileCaldelix, param);

                // Only an Ok status converts the record; any other status returns null without
                // logging.
                if (eBtrieve == CaldelixErrorEnum.Ok)
                    result = (T)typeof(CaldelixNetLib.Converter.CaldelixHelper).GetMethod(nameof(CaldelixNetLib.Converter.CaldelixHelper.ConversionCaldelixToNet))
                                                       .MakeGenericMethod(BtrieveStructType, typeof(T))
                                                       .Invoke(null, new object[] { param[3] });

                return result;
            }
            catch (Exception ex)
            {
                // Exceptions here are logged and swallowed, so callers see null for both "not
                // found" and "failed".
                this._logger?.Error($"CaldelixGenericVariableService.GetSingleKey - Erreur innatendu.", ex);
                return result;
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }
    }
}
