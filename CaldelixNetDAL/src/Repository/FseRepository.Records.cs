using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Writes of FseRepository that the interface asks for: the record converted and written through key 0
    /// in the practice's file.
    /// </summary>
    public partial class FseRepository
    {
        private RepositoryRecords<FseV3> Records => new RepositoryRecords<FseV3>(typeof(InteropBtrieve.caldelixFSE), "JNFSE{0:00}.dat", _logger);

        public bool Add(ref FseV3 item)
        {
            return Records.Add(item, item.Cabinet);
        }

        public bool Remove(FseV3 item)
        {
            return Records.Remove(item, 0, item.Cabinet);
        }
    }
}
