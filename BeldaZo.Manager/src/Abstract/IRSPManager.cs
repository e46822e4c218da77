/*
 * Contract for decoding payment-return data: one text buffer may yield several RspFileSV items,
 * and file lists convert asynchronously with optional progress or synchronously, both taking a
 * cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PeltaTro.EntitySV;

namespace BeldaZo.Manager.Abstract
{
    /// <summary>
    /// Reads RSP payment-return files into RspFileSV items (RSPManager).
    /// </summary>
    public interface IRSPManager
    {
        List<RspFileSV> Convert(string buffer, string name = null);
        Task<List<RspFileSV>> ConvertListFilesAsync(List<string> fileNames, CancellationToken cancellationToken, IProgress<int> progress = null);
        List<RspFileSV> ConvertFiles(List<string> fileNames, CancellationToken cancellationToken);
    }
}
