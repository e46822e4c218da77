using System.ComponentModel;
using System.Threading.Tasks;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// Watches a task and raises PropertyChanged for Status (and Result when it ran to completion)
    /// once the task has ended, so a view model can react to its outcome. The notice comes on the
    /// creating thread's context (the UI thread), after the caller has subscribed.
    /// </summary>
    public class NotifyTaskCompletion<TResult> : INotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task<TResult> task)
        {
            Task = task;
            if (!task.IsCompleted)
                task.ContinueWith(t =>
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Status"));
                    if (t.Status == TaskStatus.RanToCompletion)
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Result"));
                }, System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task<TResult> Task { get; private set; }
        public TaskStatus Status => Task.Status;
        public TResult Result => Task.Status == TaskStatus.RanToCompletion ? Task.Result : default(TResult);
    }
}
