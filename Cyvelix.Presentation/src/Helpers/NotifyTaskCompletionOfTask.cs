/*
 * Wraps a Task without a result so a view can bind to its state. The constructor starts
 * WatchTaskAsync at once; it awaits the task, swallows any failure and then raises PropertyChanged
 * for the properties that changed. Every state property reads the task live, so the events only
 * tell bindings when to read again.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Cyvelix.Presentation.Helpers
{
    /// <summary>
    /// The same watch as NotifyTaskCompletion&lt;TResult&gt;, for a task without a result: when
    /// it ends, raises PropertyChanged for "Status" and the state properties.
    /// </summary>
    public sealed class NotifyTaskCompletion : INotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task task)
            : this(task, null)
        {
        }

        /// <summary>
        /// The handler is added before the watch starts. If the task has already ended, the await
        /// goes on synchronously and the notifications fire inside this constructor, so they reach
        /// only handlers subscribed by then.
        /// </summary>
        public NotifyTaskCompletion(Task task, PropertyChangedEventHandler onPropertyChanged)
        {
            Task = task;
            if (onPropertyChanged != null)
                PropertyChanged += onPropertyChanged;

            TaskCompletion = WatchTaskAsync(task);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task Task { get; }

        /// <summary>Ends when the watched task has ended and the notifications were raised.</summary>
        public Task TaskCompletion { get; }

        public TaskStatus Status => Task.Status;
        public bool IsCompleted => Task.IsCompleted;
        public bool IsNotCompleted => !Task.IsCompleted;
        public bool IsSuccessfullyCompleted => Task.Status == TaskStatus.RanToCompletion;
        public bool IsCanceled => Task.IsCanceled;
        public bool IsFaulted => Task.IsFaulted;
        /// <summary>
        /// Null unless the task faulted. A cancelled task leaves Exception, InnerException and
        /// ErrorMessage all null.
        /// </summary>
        public AggregateException Exception => Task.Exception;
        public Exception InnerException => Exception?.InnerException;
        public string ErrorMessage => InnerException?.Message;

        private async Task WatchTaskAsync(Task task)
        {
            try
            {
                // Resumes on the synchronization context captured at this point, so a watcher
                // built on the UI thread raises its events there.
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
            }
        }

        private void Raise(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
