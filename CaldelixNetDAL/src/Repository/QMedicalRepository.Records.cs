using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Writes of QMedicalRepository that the interface asks for: the record converted and written through key 0
    /// in the practice's file.
    /// </summary>
    public partial class QMedicalRepository
    {
        private RepositoryRecords<QMedicalV3> Records => new RepositoryRecords<QMedicalV3>(typeof(InteropBtrieve.caldelixQuestMed), "question.dat", _logger);

        public bool Add(ref QMedicalV3 item)
        {
            return Records.Add(item, 0);
        }

        public bool Remove(QMedicalV3 item)
        {
            return Records.Remove(item, 0, 0);
        }

        public bool Update(QMedicalV3 item)
        {
            return Records.Update(item, 0, 0);
        }
    }
}
