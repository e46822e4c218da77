/*
 * Retry policies that count failed attempts and say whether another attempt is allowed and after
 * what delay. RetryStrategyBase holds the counter and the limit, and subclasses supply only the
 * delay: a fixed one in RetryStrategyLinear, and one grown from the previous delay in
 * RetryStrategyExponential. First must be called before a series, because it resets the counter.
 * TriggerNext is then called once per failure, and each call returns a RetryUnit.
 */
using CalbeVo.Diagnostic;
using System;
using System.Diagnostics;

namespace CalbeVo.Net
{
    #region RetryUnit

    /// <summary>
    /// Définit une tentative à effectuer.
    /// </summary>
    [DebuggerDisplay("AllowExec = {AllowExecute} ; Count = {RetryCount} ; Delay_ms = {Delay_ms}")]
    public class RetryUnit
    {
        public RetryUnit(bool allowExecute)
        {
            AllowExecute = allowExecute;
        }

        /// <summary>
        /// The 100 ms default applies only when no delay is set: First sets 0 and TriggerNext sets
        /// the subclass's value.
        /// </summary>
        public int Delay_ms { get; set; } = 100;

        public bool AllowExecute { get; }

        public int RetryCount { get; set; }
    }

    #endregion RetryUnit

    #region RetryStrategyBase

    [DebuggerDisplay("MaxNbOfRetries = {MaxNbOfRetries} ; CurrentIteration = {CurrentIteration}")]
    public abstract class RetryStrategyBase : IRetryStrategy
    {
        private int _currentIteration;

        #region Abstarct

        /// <summary>
        /// Called by TriggerNext after the counter is incremented, so CurrentIteration is already 1
        /// on the first failure; it also runs when no further attempt is allowed.
        /// </summary>
        protected abstract int GetNextRetryDelay_ms();

        #endregion Abstarct

        #region CTOR

        public RetryStrategyBase(int maxRetries = 3)
        {
            MaxNbOfRetries = maxRetries;
        }

        #endregion CTOR

        #region Properties

        public int MaxNbOfRetries { get; private set; }

        #endregion Properties

        #region Events

        /// <summary>
        /// Event raised when a retry is done
        /// </summary>
        public event WhenRetryHandler WhenRetry;

        protected int CurrentIteration
        {
            get { return _currentIteration; }
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// Resets the counter and returns a zero-delay unit for the first iteration.
        /// </summary>
        public RetryUnit First()
        {
            _currentIteration = 0;
            return new RetryUnit(true) { RetryCount = this._currentIteration, Delay_ms = 0 };
        }

        public RetryUnit TriggerNext(Exception lastException)
        {
            // Subscribers receive the zero-based index of the attempt that just failed, taken
            // before the increment.
            WhenRetry?.Invoke(_currentIteration, lastException);
            _currentIteration++;

            // With MaxNbOfRetries 3, successive calls raise the counter to 1, 2 and 3 and give
            // true, true, false, which makes three attempts in all.
            bool allowExecute = _currentIteration < MaxNbOfRetries;
            return new RetryUnit(allowExecute)
            {
                RetryCount = _currentIteration,
                Delay_ms = GetNextRetryDelay_ms()
            };
        }

        #endregion Methods

        #region Default settings

        /// <summary>
        /// 3 tentatives, 500ms de pause entre chaque
        /// </summary>
        public static IRetryStrategy DefaultLinearStrategy
        {
            get { return new RetryStrategyLinear(3, 500); }
        }

        /// <summary>
        /// Each get builds a new instance, so callers of this property never share a counter or an
        /// exponential interval.
        /// </summary>
        public static IRetryStrategy DefaultExpStrategy
        {
            get { return new RetryStrategyExponential(3); }
        }

        #endregion Default settings
    }

    #endregion RetryStrategyBase

    #region RetryStrategyLinear

    /// <summary>
    /// Leave a fixed time between two retry attempt
    /// </summary>
    [DebuggerDisplay("MaxNbOfRetries = {MaxNbOfRetries} ; Interval_ms = {Interval_ms}")]
    public class RetryStrategyLinear : RetryStrategyBase
    {
        #region Properties

        public int Interval_ms { get; private set; }

        #endregion Properties

        #region CTOR

        public RetryStrategyLinear(int maxRetries = 3, int interval_ms = 500) : base(maxRetries)
        {
            Interval_ms = interval_ms;
        }

        #endregion CTOR

        #region RetryStrategyBase methods

        #region Overrides

        protected override int GetNextRetryDelay_ms()
        {
            return Interval_ms;
        }

        #endregion Overrides

        #endregion RetryStrategyBase methods
    }

    #endregion RetryStrategyLinear

    #region RetryStrategyExponential

    /// <summary>
    /// Increases the time between two retry attempt, the delay is calculeted like this : 2^(n) seconds, n previous delay in seconds
    /// </summary>
    [DebuggerDisplay("MaxNbOfRetries = {MaxNbOfRetries} ; CurrentInterval_ms = {_currentInterval_ms}")]
    public class RetryStrategyExponential : RetryStrategyBase
    {
        /// <summary>
        /// Holds the last delay returned. First does not reset it, so an instance that is used
        /// again starts from the previous series' last value.
        /// </summary>
        public int _currentInterval_ms { get; private set; } = 100;

        #region CTOR

        public RetryStrategyExponential(int maxRetries = 3) : base(maxRetries)
        {
        }

        #endregion CTOR

        #region Overriden methods

        protected override int GetNextRetryDelay_ms()
        {
            // At iterations 0 and 1 the current value is kept; later iterations compute 1000 ×
            // 2^(previous ms / 1000). Starting from 100, iteration 1 gives 100, iteration 2 gives
            // round(1000 × 2^0.1) = 1072, and iteration 3 gives round(1000 × 2^1.072) = 2102,
            // which is computed but never waited on when only three attempts are allowed.
            return _currentInterval_ms = this.CurrentIteration <= 1 ? _currentInterval_ms : (int)System.Math.Round(1000 * System.Math.Pow(2, _currentInterval_ms / 1000d));
        }

        #endregion Overriden methods
    }

    #endregion RetryStrategyExponential
}
