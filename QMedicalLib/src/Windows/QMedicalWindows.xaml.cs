/*
 * Code-behind for the main questionnaire window for one cabinet and patient. The constructor hands
 * both ids to the view model from the DataContext, then answers the view model's dialog requests
 * sent on QMEDICAL_TOKEN. Data loading starts once the content is first rendered. Closing the
 * window drops the view model from the container.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using QMedicalLib.Messages;
using QMedicalLib.ViewModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Telerik.Windows.Controls;

namespace QMedicalLib.Windows
{
    public partial class QMedicalWindow : Window
    {
        public QMedicalWindow(uint cabinetId, uint patientId)
        {

            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);

            this.InitializeComponent();

            // Caps the height at that of a maximized window on the primary screen. A layout of
            // 1200 on a screen giving 1040 is cut to 1040.
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            if (MaxHeight < this.Height) this.Height = MaxHeight;

            var vm = this.DataContext as QMedicalViewModel;
            if (vm == null) MessageBox.Show("vm == null");

            // The ids are set here, before ContentRendered runs the data command.
            vm.PatientId = patientId;
            vm.CabinetId = cabinetId;

            // Question messages of the derived type open the custom message window instead of the
            // standard box. A dialog result of true maps to OK, and false or null maps to Cancel.
            Messenger.Default.Register<JCDialogMessageQM>(this,
                vm.QMEDICAL_TOKEN,
                (msg) =>
                {
                    if (IsLoaded)
                    {
                        var w = GetWindow(this);
                        if ((w != null) && w.IsLoaded)
                        {
                            var msgWindow = new QMedicalMessageWindows { Owner = w };
                            var result = msgWindow.ShowDialog();
                            msg.ProcessCallback(((result != null) && (bool)result) ? JCMessageBoxResult.OK : JCMessageBoxResult.Cancel);
                        }
                    }
                });

            // Neither registration asks for derived messages, so a JCDialogMessageQM sent as its
            // own type is handled only above. This handler takes plain JCDialogMessage instances.
            Messenger.Default.Register<JCDialogMessage>(this,
                vm.QMEDICAL_TOKEN,
                (msg) =>
                {
                    if (IsLoaded)
                    {
                        var w = GetWindow(this);
                        if ((w != null) && w.IsLoaded)
                        {
                            var result = JCMessageBoxResult.Cancel;
                            result = JCMessageBox.Show(w, msg.Content, msg.Caption, msg.Button, msg.Icon, true);
                            msg.ProcessCallback(result);
                        }
                    }
                });
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            // Unregistering lets a later registration build a new view model instead of reusing
            // this one.
            ViewModelLocator.Cleanup();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            var vm = DataContext as QMedicalViewModel;
            // Runs after the first render, so the window is already visible while data loads. The
            // window itself is the command parameter.
            vm.GetDataCommand?.Execute(this);
        }

        /// <summary>
        /// The settings (free questions, obsolete notice) open over the questionnaire, on the same
        /// view model.
        /// </summary>
        private void btnParam_Click(object sender, RoutedEventArgs e)
        {
            // Modal, so the questionnaire waits until the settings window closes.
            new QMParamWindow { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// A text typed, a date picked or a box ticked in the form marks it changed (in edit mode).
        /// </summary>
        private void Form_DataChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as QMedicalViewModel)?.DataChangedCommand.Execute(null);
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
