using System.ComponentModel;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// Base of the view models and bindable items: raises PropertyChanged for the named property.
    /// </summary>
    public class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
