using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Writes of LotDreRepository that the interface asks for: the record converted and written through key 0
    /// in the practice's file.
    /// </summary>
    public partial class LotDreRepository
    {
        private RepositoryRecords<LotDreV3> Records => new RepositoryRecords<LotDreV3>(typeof(InteropBtrieve.caldelixLotDRE), "JNLDR{0:00}.dat", _logger);

        public bool Add(ref LotDreV3 item)
        {
            return Records.Add(item, item.Cabinet);
        }

        public bool Remove(LotDreV3 item)
        {
            return Records.Remove(item, 0, item.Cabinet);
        }

        public bool Update(LotDreV3 item)
        {
            return Records.Update(item, 0, item.Cabinet);
        }
    }
}
