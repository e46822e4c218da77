/*
 * Lets a caller stop awaiting a task on cancellation. The token completes a helper
 * TaskCompletionSource and WhenAny races it against the task; if the helper wins,
 * OperationCanceledException is thrown while the task itself runs on.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LordaLin.Extension
{
    public static class SimpleExtensionForTask
    {
        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
                if (task != await Task.WhenAny(task, tcs.Task)) throw new System.OperationCanceledException(cancellationToken);
            return await task;
        }
    }
}
