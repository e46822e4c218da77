using System;
using CaldelixNetDAL.Services;
using CalbeVo.Diagnostic;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// The generic record writes (insert, update and delete through key 0) of CaldelixGenericService
    /// over one file of the data folder, for the repositories whose Add, Update or Remove have no
    /// file-specific logic.
    /// </summary>
    internal sealed class RepositoryRecords<T> : CaldelixGenericService<T> where T : class, new()
    {
        private readonly Type _structType;
        private readonly string _fileName;

        internal RepositoryRecords(Type structType, string fileName, ILogManager logger)
            : base(new BtrieveService(logger) { PathBtrieve = CaldelixNetDALManager.PathBtrieve }, logger)
        {
            _structType = structType;
            _fileName = fileName;
        }

        public override Type BtrieveStructType => _structType;

        public override string BtrieveFileName => _fileName;
    }
}
