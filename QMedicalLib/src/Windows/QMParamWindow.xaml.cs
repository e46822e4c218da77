/*
 * Code-behind for the settings window. It takes its view model from the DataContext set in XAML.
 * Through the messenger on the view model's QMPARAM_TOKEN, it shows message boxes and closes
 * itself when asked. Messages that arrive while the window is not loaded are dropped.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using QMedicalLib.ViewModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Telerik.Windows.Controls;

namespace QMedicalLib.Windows
{
    public partial class QMParamWindow : Window
    {
        public QMParamWindow()
        {

            // Set before InitializeComponent so the content built from XAML inherits the current
            // culture for formatting.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);

            this.InitializeComponent();

            // The view model must be present here, because its token is read right below.
            var vm = this.DataContext as QMedicalViewModel;

            Messenger.Default.Register<JCDialogMessage>(this,
                vm.QMPARAM_TOKEN,
                (msg) =>
                {
                    if (IsLoaded)
                    {
                        var w = GetWindow(this);
                        if ((w != null) && w.IsLoaded)
                        {
                            var result = JCMessageBoxResult.Cancel;
                            // The box is modal over the hosting window, and its answer goes back
                            // through the message's callback.
                            result = JCMessageBox.Show(w, msg.Content, msg.Caption, msg.Button, msg.Icon, true);
                            msg.ProcessCallback(result);
                        }
                    }
                });

            Messenger.Default.Register<JCloseMessage>(this,
                vm.QMPARAM_TOKEN,
                (msg) =>
                {
                    if (IsLoaded)
                    {
                        // Content true gives a DialogResult of true, otherwise false. Setting
                        // DialogResult requires the window to have been opened with ShowDialog.
                        this.DialogResult = msg.Content ? true : false;
                        this.Close();
                    }
                });
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
