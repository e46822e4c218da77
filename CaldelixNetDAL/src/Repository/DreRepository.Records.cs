using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Writes of DreRepository that the interface asks for: the record converted and written through key 0
    /// in the practice's file.
    /// </summary>
    public partial class DreRepository
    {
        private RepositoryRecords<DreV3> Records => new RepositoryRecords<DreV3>(typeof(InteropBtrieve.caldelixDRE), "JNDRE{0:00}.dat", _logger);

        public bool Add(ref DreV3 item)
        {
            return Records.Add(item, item.Cabinet);
        }

        public bool Remove(DreV3 item)
        {
            return Records.Remove(item, 0, item.Cabinet);
        }
    }
}
