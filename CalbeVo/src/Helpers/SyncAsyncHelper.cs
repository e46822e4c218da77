using System;
using System.Threading.Tasks;

namespace CalbeVo.Helpers
{
    /// <summary>
    /// Runs an asynchronous call to its end from synchronous code. The call runs on the thread
    /// pool, so awaiting inside it cannot wait for the blocked calling (UI) thread.
    /// </summary>
    public static class SyncAsyncHelper
    {
        public static void RunSync(Func<Task> func)
        {
            Task.Run(func).GetAwaiter().GetResult();
        }

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            return Task.Run(func).GetAwaiter().GetResult();
        }
    }
}
