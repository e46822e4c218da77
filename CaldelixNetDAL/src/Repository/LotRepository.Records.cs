using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Writes of LotRepository that the interface asks for: the record converted and written through key 0
    /// in the practice's file.
    /// </summary>
    public partial class LotRepository
    {
        private RepositoryRecords<LotV3> Records => new RepositoryRecords<LotV3>(typeof(InteropBtrieve.caldelixLot), "JNLOT{0:00}.dat", _logger);

        public bool Add(ref LotV3 item)
        {
            return Records.Add(item, item.Cabinet);
        }

        public bool Remove(LotV3 item)
        {
            return Records.Remove(item, 0, item.Cabinet);
        }

        public bool Update(LotV3 item)
        {
            return Records.Update(item, 0, item.Cabinet);
        }
    }
}
