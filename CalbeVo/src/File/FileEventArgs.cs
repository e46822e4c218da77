using System;

namespace CalbeVo.File
{
    /// <summary>
    /// A file found or changed, as reported by IFileDiscoveryService and IFileWatcher.
    /// </summary>
    public class FileEventArgs : EventArgs
    {
        public FileEventArgs(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
