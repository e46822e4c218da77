using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Writes of FichierSesamRepository that the interface asks for: the record converted and written through key 0
    /// in the practice's file.
    /// </summary>
    public partial class FichierSesamRepository
    {
        private RepositoryRecords<FichierSesamV3> Records => new RepositoryRecords<FichierSesamV3>(typeof(InteropBtrieve.caldelixFichierSesam), "JNRET{0:00}.dat", _logger);

        public bool Add(ref FichierSesamV3 item)
        {
            return Records.Add(item, item.NumeroCabinet);
        }

        public bool Remove(FichierSesamV3 item)
        {
            return Records.Remove(item, 0, item.NumeroCabinet);
        }
    }
}
