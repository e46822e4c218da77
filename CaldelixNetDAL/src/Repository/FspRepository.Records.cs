using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Writes of FspRepository that the interface asks for: the record converted and written through key 0
    /// in the practice's file.
    /// </summary>
    public partial class FspRepository
    {
        private RepositoryRecords<FspV3> Records => new RepositoryRecords<FspV3>(typeof(InteropBtrieve.caldelixFsp), "JNFSP{0:00}.dat", _logger);

        public bool Add(ref FspV3 item)
        {
            return Records.Add(item, item.Cabinet);
        }

        public bool Remove(FspV3 item)
        {
            return Records.Remove(item, 0, item.Cabinet);
        }
    }
}
