/*
 * First gives the initial RetryUnit and TriggerNext gives the next one after an exception.
 * WhenRetry passes subscribers the retry count and the last exception.
 */
using System;

namespace CalbeVo.Net
{
    public delegate void WhenRetryHandler(int retryCount, Exception lastException);
    public interface IRetryStrategy
    {
        int MaxNbOfRetries { get; }
        event WhenRetryHandler WhenRetry;
        RetryUnit TriggerNext(Exception lastException);
        RetryUnit First();
    }
}
