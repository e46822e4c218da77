using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Cyvelix.Presentation.Helpers
{
    /// <summary>
    /// Watches a task for a view: when the task ends (run to completion, faulted or cancelled),
    /// raises PropertyChanged for "Status" and the state properties, so a binding or a handler can
    /// read Result, or ErrorMessage on failure.
    /// </summary>
    public sealed class NotifyTaskCompletion<TResult> : INotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task<TResult> task)
            : this(task, null)
        {
        }

        public NotifyTaskCompletion(Task<TResult> task, PropertyChangedEventHandler onPropertyChanged)
        {
            Task = task;
            if (onPropertyChanged != null)
                PropertyChanged += onPropertyChanged;

            TaskCompletion = WatchTaskAsync(task);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task<TResult> Task { get; }

        /// <summary>Ends when the watched task has ended and the notifications were raised.</summary>
        public Task TaskCompletion { get; }

        /// <summary>The task's result once it ran to completion, else the default value.</summary>
        public TResult Result => Task.Status == TaskStatus.RanToCompletion ? Task.Result : default(TResult);

        public TaskStatus Status => Task.Status;
        public bool IsCompleted => Task.IsCompleted;
        public bool IsNotCompleted => !Task.IsCompleted;
        public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;
        public bool IsCanceled => Task.IsCanceled;
        public bool IsFaulted => Task.IsFaulted;
        public AggregateException Exception => Task.Exception;
        public Exception InnerException => Exception?.InnerException;
        public string ErrorMessage => InnerException?.Message;

        private async Task WatchTaskAsync(Task task)
        {
            try
            {
                await task;
            }
            catch
            {
                // The failure is read from the task's state below.
            }

            Raise(nameof(Status));
            Raise(nameof(IsCompleted));
            Raise(nameof(IsNotCompleted));

            if (task.IsCanceled)
            {
                Raise(nameof(IsCanceled));
            }
            else if (task.IsFaulted)
            {
                Raise(nameof(IsFaulted));
                Raise(nameof(Exception));
                Raise(nameof(InnerException));
                Raise(nameof(ErrorMessage));
            }
            else
            {
                Raise(nameof(IsSuccessfullyCompleted));
                Raise(nameof(Result));
            }
        }

        private void Raise(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
