/*
 * Contract pairing an asynchronous directory search by file pattern with a FileEvent event.
 */
using System;
using System.Threading.Tasks;

namespace CalbeVo.File
{
    public interface IFileDiscoveryService
    {
        Task Search(string strDirectory, string strFilePattern);
        event EventHandler<FileEventArgs> FileEvent;
    }
}
