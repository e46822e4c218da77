/*
 * Declares a PropertyChangedEventArgs that also carries a Task<TResult>, and a view model for an
 * act: the Acte text and an integer Duration_min, each notifying through MvvmLight's Set.
 */
using System.ComponentModel;
using Cyvelix;
using Cyvelix.Presentation;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class NotifyTaskEventArgs<TResult> : PropertyChangedEventArgs
    {
        /// <summary>
        /// The task is fixed at construction and cannot be replaced; the property name goes to the
        /// base arguments.
        /// </summary>
        public NotifyTaskEventArgs(string propertyName, Task<TResult> attachedTask)
            : base(propertyName)
        {
            AttachedTask = attachedTask;
        }

        public Task<TResult> AttachedTask { get; }
    }

    public  class ActeViewModel : ViewModelBase
    {
        string _acte;
        int _duration_min;

        public string Acte
        {
            get { return _acte; }
            set { Set(ref _acte, value); }
        }
        public int Duration_min
        {
            get { return _duration_min; }
            set { Set(ref _duration_min, value); }
        }
    }
}
