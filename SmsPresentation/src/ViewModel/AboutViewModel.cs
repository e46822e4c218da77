/*
 * Fills an about panel's bound values (client version, executable folder, server name) once the
 * Mailer reports program initialization, and offers a command that hides the window passed to it.
 * The values come from a SystemDiagnostic created inside the event handler. They stay null until
 * that event is raised after this constructor has subscribed.
 */
using GalaSoft.MvvmLight;
using OblaDor.Sms.Entity.Contact;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.View;
using OblaDor.Sms.XClient.Service;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class AboutViewModel : Notifier
    {
        #region Constructors
        public AboutViewModel()
        {
            // The command parameter is passed unchanged to Close, which expects the hosting
            // window.
            CloseCommand = new RelayCommand((object s) => { Close(s); });

            Mailer.OnProgramInitialized += (object o, OnProgramInitializedEventArgs e) =>
            {
                SystemDiagnostic diag = new SystemDiagnostic();
                ClientVersion = diag.ClientVersion;
                // If reading the assembly location fails, the error is logged and ClientPath keeps
                // its previous value. ServerName is still set below because the exception is not
                // rethrown.
                try
                {
                    ClientPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                }
                catch (Exception ex)
                {
                    SmsLogManager.Log.Error("Impossible de déterminer le chemin de l'exécutable", ex, false);
                }

                ServerName = diag.ServerName;
            };
        }
        #endregion Constructors

        #region Properties
        private string _clientVersion;
        public string ClientVersion
        {
            get { return _clientVersion; }
            set
            {
                _clientVersion = value;
                Notify("ClientVersion");
            }
        }
        private string _clientPath;
        public string ClientPath
        {
            get { return _clientPath; }
            set
            {
                _clientPath = value;
                Notify("ClientPath");
            }
        }
        private string _serverName;
        public string ServerName
        {
            get { return _serverName; }
            set
            {
                _serverName = value;
                Notify("ServerName");
            }
        }
        public ICommand CloseCommand { get; private set; }
        #endregion Properties

        #region Functions

        private void Close(object elementContainer)
        {
            // A null or non-Window parameter does nothing. Hiding instead of closing keeps the
            // instance reusable, since a closed WPF Window cannot be shown again.
            if (elementContainer is Window)
                (elementContainer as Window).Visibility = Visibility.Hidden;
        }
        #endregion Functions


    }
}
