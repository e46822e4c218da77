/*
 * Contract for watching a path asynchronously and raising FileChangeEvent; by default it filters
 * on file name, directory name and last-write changes for all files ("*.*").
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace CalbeVo.File
{
    public interface IFileWatcher
    {
        Task Run(string strPath, NotifyFilters modFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName
            | NotifyFilters.LastWrite, string strFileFilter = "*.*");

        event EventHandler<FileEventArgs> FileChangeEvent;
    }
}
