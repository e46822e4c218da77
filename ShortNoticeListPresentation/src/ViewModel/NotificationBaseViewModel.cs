/*
 * Holds the bindable state shared by notification popups: title, text, origin person and remark,
 * plus an optional action made of a label, DoWorkCommand and CommandPartVisibility that subclasses
 * set. AutoCloseDuration is counted in seconds, and AutoClose is derived from it. Api holds no
 * instance of its own and asks the service locator on every read.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using PeltaTro;
using CommonServiceLocator;
using ShortNoticeList.Presentation;

namespace ShortNoticeList.ViewModel
{
    public class NotificationBaseViewModel : ViewModelBase
    {
        int _duration_sec = 30;
        public int AutoCloseDuration
        {
            get { return _duration_sec; }
            // AutoClose has no backing field, so its change is raised here by hand; for example 30
            // gives AutoClose true, while 0 or a negative value gives false.
            set { Set(() => AutoCloseDuration, ref _duration_sec, value); RaisePropertyChanged(() => AutoClose); }
        }

        public bool AutoClose => _duration_sec>0;

        string _title;
        public string Title
        {
            get { return _title; }
            set { Set(() => Title, ref _title, value); }
        }

        string _notify;
        public string Notification
        {
            get { return _notify; }
            set { Set(() => Notification, ref _notify, value); }
        }

        PersonBaseModel _origin;
        public PersonBaseModel Origin
        {
            get { return _origin; }
            set { Set(() => Origin, ref _origin, value); }
        }

        string _actionName;
        public string ActionName
        {
            get { return _actionName; }
            set { Set(() => ActionName, ref _actionName, value); }
        }

        /// <summary>
        /// Collapsed by default, so the action part stays hidden unless a subclass makes it
        /// visible.
        /// </summary>
        Visibility _cmdPartVisibilty = Visibility.Collapsed;
        public Visibility CommandPartVisibility
        {
            get { return _cmdPartVisibilty; }
            set { Set(() => CommandPartVisibility, ref _cmdPartVisibilty, value); }
        }

        string _rmk;
        public string Remark
        {
            get { return _rmk; }
            set { Set(() => Remark, ref _rmk, value); }
        }

        protected RelayCommand<object> _defaultCmd;
        public RelayCommand<object> DoWorkCommand
        {
            get { return _defaultCmd; }
            protected set { Set(() => DoWorkCommand, ref _defaultCmd, value); }
        }

        protected IShortNoticeListApi Api => ServiceLocator.Current.GetInstance<ShortNoticeListApi>();
    }
}
