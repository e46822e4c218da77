/*
 * Backs the main window. Four commands each take the window passed as the command parameter and
 * act on it only when it is a WPF Window. The constructor subscribes to Mailer events that drive
 * two bindable flags: ConnectionEstablished starts true and changes only on connection events
 * flagged as local network, and IsInitialized becomes true once program initialization is
 * reported. Nothing here resets IsInitialized, and the subscriptions are made per instance and
 * never removed.
 */
using OblaDor.Sms.XClient.Service;
using System.Windows;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class HomeViewModel : Notifier
    {
        public HomeViewModel()
        {
            ShowUpCommand = new RelayCommand(
                delegate(object w)
                {
                    ShowUp(w);
                }
            );
            HideCommand = new RelayCommand(
                delegate(object w)
                {
                    Hide(w);
                }
            );
            HelpCommand = new RelayCommand(
                delegate(object w)
                {
                    Help();
                }
            );

            MaximizeCommand = new RelayCommand(
                delegate (object w)
                {
                    Maximize(w);
                }
            );

            // Null event args and connection events for anything other than the local network
            // leave the flag untouched.
            Mailer.OnConnectionLost += new DelegateOnConnectionLostHandler
            (
                delegate(object o, OnConnectionLostEventArgs e)
                {
                    if(e != null && e.LocalNetwork)
                        ConnectionEstablished = false;
                }
            );

            Mailer.OnConnectionEstablished += new DelegateOnConnectionEstablishedHandler
            (
                delegate(object o, OnConnectionEstablishedEventArgs e)
                {
                    if (e != null && e.LocalNetwork)
                        ConnectionEstablished = true;
                }
            );

            // Only ever sets the flag to true; a repeated initialization event sets it again and
            // raises another notification.
            Mailer.OnProgramInitialized += new DelegateOnProgramInitializedHandler(
                (o, e) => IsInitialized = true);
        }

        bool _connectionEstablished = true;
        public bool ConnectionEstablished
        {
            get { return _connectionEstablished; }
            set 
            {
                _connectionEstablished = value;
                Notify("ConnectionEstablished");
            }
        }

        bool _isInitialized;

        public bool IsInitialized
        {
            get { return _isInitialized; }
            set
            {
                _isInitialized = value;
                Notify("IsInitialized");
            }
        }

        public ICommand HideCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }


        /// <summary>
        /// Unlike the other two commands, these setters are internal, so code in the same assembly
        /// may replace the command after construction.
        /// </summary>
        public ICommand ShowUpCommand { get; internal set; }
        public ICommand MaximizeCommand { get; internal set; }

        /// <summary>
        /// Does not show the window itself. It only asks Mailer to prepare the sender, and passes
        /// nothing from the window along. A parameter that is not a Window is ignored.
        /// </summary>
        private void ShowUp(object window)
        {
            if (window is Window)
            {
                Mailer.RequestPrepareSenderBeforeShowMessenger(this, new PrepareSenderBeforeShowMessengerEventArgs());
            }    
        }

        private void Hide(object obj)
        {
            Window w = obj as Window;    
            if (w != null)
                w.Hide();
        }

        private void Help()
        {
            RouteManager.Help();
        }

        /// <summary>
        /// Toggles between maximized and normal; a minimized window counts as not maximized, so it
        /// becomes maximized.
        /// </summary>
        private void Maximize(object obj)
        {
            Window w = obj as Window;
            if (w != null)
            {
                w.WindowState = (w.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            }
        }
    }
}
