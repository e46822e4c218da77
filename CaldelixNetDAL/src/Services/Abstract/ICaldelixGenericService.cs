using System;
using CaldelixNetLib.Btrieve;
using System.Collections.Generic;
using PeltaTro.EntitiesV3;
using System.Threading.Tasks;
using System.Threading;

namespace CaldelixNetDAL.Services.Abstract
{
    /// <summary>
    /// Overloads taking an ICaldelixFileBase work on a file already chosen by the caller; the others
    /// pick the file from the cabinet number.
    /// </summary>
    public interface ICaldelixGenericService<T> where T: class, new ()
    {
        /// <summary>
        /// Récupère l'info sur le fichier transmis en paramètre, le fichier doit être connu du manager
        /// </summary>
        /// <param name="fileCaldelix"></param>
        /// <returns></returns>
        BtrieveFileInfo GetInfoFile(ICaldelixFileBase fileCaldelix);

        /// <summary>
        /// Récupère l'info sur le fichier du cabinet transmis en paramètre
        /// </summary>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        BtrieveFileInfo GetInfoFile(int cabinet = 1);

        bool Add(ICaldelixFileBase fileCaldelix, T item);

        bool Add(T item, int cabinet=0);

        /// <summary>
        /// cle selects which index identifies the record to update; 0 is the primary one.
        /// </summary>
        bool Update(ICaldelixFileBase fileCaldelix, T item, int cle = 0);

        bool Update(T item, int cle = 0, int cabinet=0);

        bool Remove(ICaldelixFileBase fileCaldelix, T item, int cle = 0);

        bool Remove(T item, int cle = 0, int cabinet = 0);

        /// <summary>
        /// keyValues restrict the read to records matching those values on index cle.
        /// </summary>
        Task<List<T>> GetAllAsync(ICaldelixFileBase fileCaldelix, int cle = 0, params object[] keyValues);

        Task<List<T>> GetAllAsync(int cabinet=0);

        /// <summary>
        /// The token allows a long read to be cancelled; progress, if given, receives an integer
        /// progress value.
        /// </summary>
        Task<List<T>> GetAllAsync(CancellationToken token, int cabinet = 0, IProgress<int> progress = null);

        List<T> GetAll(int cabinet=0);

        T GetSingleKey(ICaldelixFileBase fileCaldelix, int cle, params object[] keyValues);

        T GetSingle(params object[] keyValues);

        T GetSingleKey(int cle, int cabinet, params object[] keyValues);

        T CaldelixOperation(ICaldelixFileBase fileCaldelix, CaldelixOperationEnum ope, int cle, T item, params object[] keyValues);

        /// <summary>
        /// Works on the raw record struct without conversion to an entity.
        /// </summary>
        W CaldelixOperation<W>(ICaldelixFileBase fileCaldelix, CaldelixOperationEnum ope, int cle, W item, params object[] keyValues)
            where W : struct;
    }
}
