using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Cyvelix.Presentation.Helpers
{
    /// <summary>
    /// Watches a task for a view: once it ends, raises PropertyChanged for Status, IsCompleted,
    /// IsNotCompleted, then for the outcome (IsCanceled; or IsFaulted, Exception, InnerException,
    /// ErrorMessage; or IsSuccessfullyCompleted and Result). A handler given at construction is
    /// attached before the task is watched.
    /// </summary>
    public class NotifyTaskCompletion : INotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task task, PropertyChangedEventHandler onPropertyChanged = null)
        {
            Task = task;
            if (onPropertyChanged != null)
                PropertyChanged += onPropertyChanged;
            if (!task.IsCompleted)
            {
                var _ = WatchTaskAsync(task);
            }
        }

        public Task Task { get; private set; }

        public TaskStatus Status { get { return Task.Status; } }
        public bool IsCompleted { get { return Task.IsCompleted; } }
        public bool IsNotCompleted { get { return !Task.IsCompleted; } }
        public bool IsSuccessfullyCompleted { get { return Task.Status == TaskStatus.RanToCompletion; } }
        public bool IsCanceled { get { return Task.IsCanceled; } }
        public bool IsFaulted { get { return Task.IsFaulted; } }
        public AggregateException Exception { get { return Task.Exception; } }
        public Exception InnerException { get { return Exception?.InnerException; } }
        public string ErrorMessage { get { return InnerException?.Message; } }

        public event PropertyChangedEventHandler PropertyChanged;

        private async Task WatchTaskAsync(Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch
            {
                // The outcome is read from the task below.
            }
            RaiseCompleted();
        }

        protected virtual void RaiseCompleted()
        {
            Raise("Status");
            Raise("IsCompleted");
            Raise("IsNotCompleted");
            if (Task.IsCanceled)
            {
                Raise("IsCanceled");
            }
            else if (Task.IsFaulted)
            {
                Raise("IsFaulted");
                Raise("Exception");
                Raise("InnerException");
                Raise("ErrorMessage");
            }
            else
            {
                Raise("IsSuccessfullyCompleted");
                RaiseResult();
            }
        }

        protected virtual void RaiseResult()
        {
        }

        protected void Raise(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The same for a task with a result: Result is the task's result once it ran to completion,
    /// else the default value.
    /// </summary>
    public class NotifyTaskCompletion<TResult> : NotifyTaskCompletion
    {
        public NotifyTaskCompletion(Task<TResult> task, PropertyChangedEventHandler onPropertyChanged = null)
            : base(task, onPropertyChanged)
        {
        }

        public new Task<TResult> Task { get { return (Task<TResult>)base.Task; } }

        public TResult Result
        {
            get { return Task.Status == TaskStatus.RanToCompletion ? Task.Result : default(TResult); }
        }

        protected override void RaiseResult()
        {
            Raise("Result");
        }
    }
}
