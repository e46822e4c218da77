/*
 * Runs an async operation again and again until it succeeds, letting an IRetryStrategy decide
 * after each failure whether another attempt is allowed and how long to wait first. Each failure
 * first goes to PreviewException subscribers, which can end retrying and let that exception
 * propagate. Otherwise the strategy's counter advances and the handler sleeps. When the strategy
 * refuses another attempt, the caller gets a TimeoutException instead of the last error. Each call
 * resets the strategy's counter through First, so all calls on one handler share that counter.
 */
using CalbeVo.Diagnostic;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalbeVo.Net
{
    public class RetryHandler
    {
        private readonly ILogManager _logger;
        private readonly IRetryStrategy _strategy;
        public RetryHandler(IRetryStrategy strategy, ILogManager logger = null)
        {
            if (strategy == null)
                throw new ArgumentNullException("La stratégie doit être définie");
            // MaxNbOfRetries counts all attempts, the first one included: with 3, failures 1 and 2
            // lead to a delay and failure 3 ends the loop.
            if (strategy.MaxNbOfRetries <= 0)
                throw new ArgumentException("Le nombre de tentatives doit être strictement positif");

            _strategy = strategy;
            _logger = logger;
        }

        public event PreviewExceptionEventHandler PreviewException;

        public async Task<T> ExecWithRetryAsync<T>(Func<Task<T>> requester)
        {
            // Resets the iteration counter before the first attempt; the returned zero-delay unit
            // is ignored, so the first attempt runs at once.
            _strategy.First();

            int nbOfAttempts = 1;
            while (true)
            {
                try
                {
                    _logger?.Info($"Tentative en cours : {nbOfAttempts}/{this._strategy.MaxNbOfRetries}");
                    return await requester();
                }
                catch (Exception e)
                {
                    // True means the strategy refused another attempt; the warning is skipped and
                    // the caught exception is dropped in favour of the TimeoutException below.
                    if (await ProcessErrorAsync(e))
                        break;

                    _logger?.Warning($"Echec de la tentative {nbOfAttempts}/{this._strategy.MaxNbOfRetries}");
                }
                nbOfAttempts++;
            }

            throw new TimeoutException("Aucune tentative n'a aboutie");
        }

        /// <summary>
        /// Same loop as the generic overload, for operations that return no value.
        /// </summary>
        public async Task ExecWithRetryAsync(Func<Task> requester)
        {
            _strategy.First();

            int nbOfAttempts = 1;
            while (true)
            {
                try
                {
                    _logger?.Info($"Tentative en cours : {nbOfAttempts}/{this._strategy.MaxNbOfRetries}");
                    await requester();
                    return;
                }
                catch (Exception e)
                {
                    if (await ProcessErrorAsync(e))
                        break;

                    _logger?.Warning($"Echec de la tentative {nbOfAttempts}/{this._strategy.MaxNbOfRetries}");
                }
                nbOfAttempts++;
            }

            throw new TimeoutException("Aucune tentative n'a aboutie");
        }

        #region ProcessError

        private async Task<bool> ProcessErrorAsync(Exception ex)
        {
            var args = new PreviewExceptionEventArgs { Handled = false, Exception = ex };
            PreviewException?.Invoke(this, args);
            // A subscriber that sets Handled makes this failure final: the exception leaves
            // ExecWithRetryAsync and the strategy is not consulted.
            if (args.Handled)
                throw ex;

            var nextRetryUnit = this._strategy.TriggerNext(ex);
            if (nextRetryUnit.AllowExecute == true)
                await Task.Factory.StartNew(() => Thread.Sleep(nextRetryUnit.Delay_ms));
            else
                return true;

            return false;
        }

        #endregion ProcessError
    }

    #region PreviewExceptionEventArgs

    public class PreviewExceptionEventArgs
    {
        /// <summary>
        /// Permet de savoir si l'exception a été prise en compte (ou pas) par les autres gestionnaires d'évènement.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Contient l'exception qui a été rencontrée.
        /// </summary>
        public Exception Exception { get; set; }
    }

    #endregion PreviewExceptionEventArgs
}
