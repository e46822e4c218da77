/*
 * Contract for turning claim data into FseFileSV items: Convert takes one byte buffer,
 * ConvertListFilesAsync reads named files with cancellation and optional progress.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PeltaTro.EntitySV;

namespace BeldaZo.Manager.Abstract
{
    /// <summary>
    /// Reads claim files into FseFileSV items (FSEManager).
    /// </summary>
    public interface IFSEManager
    {
        FseFileSV Convert(byte[] arDatas, string name = null);
        Task<List<FseFileSV>> ConvertListFilesAsync(List<string> fileNames, CancellationToken cancellationToken, IProgress<int> progress = null);
    }
}
