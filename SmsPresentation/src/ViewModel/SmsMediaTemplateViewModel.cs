using GalaSoft.MvvmLight;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// The SMS template chosen for a recall contact point.
    /// </summary>
    public class SmsMediaTemplateViewModel : ViewModelBase
    {
        private int _id;

        public int Id
        {
            get { return _id; }
            set { Set(ref _id, value); }
        }
    }
}
