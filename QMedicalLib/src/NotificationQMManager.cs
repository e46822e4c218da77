/*
 * Shows one sliding desktop alert about a patient's questionnaire and its date, styled from the
 * library's AlertQMObsoleteStyle resource. The static constructor loads that style once and sets
 * up one shared alert manager with horizontal slide-in and slide-out animations. ShowNotification
 * stores the patient and date in static fields, then builds and shows the alert. When the alert
 * loads, Alert_Loaded copies those fields into named text blocks of the styled template, so the
 * fields must still hold the right values at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Animation;

namespace QMedicalLib
{
    public class NotificationQMManager
    {
        #region Fields

        /// <summary>
        /// Shared by every call, so all alerts go through one manager and its animations.
        /// </summary>
        private static RadDesktopAlertManager _manager;
        private static ResourceDictionary _resourceDirectory;
        /// <summary>
        /// Patient and DateQM hold the values of the latest ShowNotification call until
        /// Alert_Loaded reads them.
        /// </summary>
        private static String Patient;
        private static string DateQM;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Static constructor. Initializes the static elements.
        /// </summary>
        static NotificationQMManager()
        {
            // Loaded once; ShowNotification looks up the "AlertQMObsoleteStyle" key in it for each
            // new alert.
            _resourceDirectory = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/QMedicalLib" + ";component/Styles/AlertQMObsoleteStyle.xaml", UriKind.Absolute),
            };

            _manager = new RadDesktopAlertManager();
            // Both animations move the alert 360 pixels horizontally, in on show and out on hide.
            _manager.ShowAnimation = new SlideAnimation()
            {
                Direction = AnimationDirection.In,
                SlideMode = SlideMode.Movement,
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                SpeedRatio = 0.3,
                PixelsToAnimate = 360,
            };
            _manager.HideAnimation = new SlideAnimation()
            {
                Direction = AnimationDirection.Out,
                SlideMode = SlideMode.Movement,
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                SpeedRatio = 0.18,
                PixelsToAnimate = 360, //Ajout du slide out de l'alerte
            };
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Shows the obsolete questionnaire notification.
        /// </summary>
        /// <param name="patient">Patient.</param>
        /// <param name="dateQM">Date of the questionnaire.</param>
        public static void ShowNotification(String patient, string dateQM)
        {
            Patient = patient;
            DateQM = dateQM;
            // If the manager's first alert is still visible, the call returns and no second alert
            // is created. Otherwise that first alert is shown again and the method goes on to
            // build a new one.
            IEnumerable<RadDesktopAlert> alerts = _manager.GetAllAlerts();
            if (alerts.Count() > 0)
            {
                if (((RadDesktopAlert)alerts.ElementAt(0)).Visibility == Visibility.Visible)
                {
                    return;
                }
                else
                {
                    _manager.ShowAlert(alerts.ElementAt(0));
                }
            }

            RadDesktopAlert alert = new RadDesktopAlert();
            // The alert's own dictionaries are replaced with the three Windows8 theme dictionaries
            // so the styled template finds its resources.
            alert.Resources.MergedDictionaries.Clear();

            alert.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/Telerik.Windows.Themes.Windows8;component/Themes/System.Windows.xaml", UriKind.RelativeOrAbsolute),
            });

            alert.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/Telerik.Windows.Themes.Windows8;component/Themes/Telerik.Windows.Controls.xaml", UriKind.RelativeOrAbsolute),
            });

            alert.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/Telerik.Windows.Themes.Windows8;component/Themes/Telerik.Windows.Controls.Navigation.xaml", UriKind.RelativeOrAbsolute),
            });

            // The template's text blocks only exist after loading, so the text is filled in from
            // this handler.
            alert.Loaded += Alert_Loaded;

            alert.CanMove = false;
            // The as cast gives null if the key is missing from the dictionary.
            alert.Style = _resourceDirectory["AlertQMObsoleteStyle"] as Style;

            alert.ShowDuration = 4000;
            _manager.ShowAlert(alert);
        }

        /// <summary>
        /// On load message alert.
        /// </summary>
        /// <param name="sender">Alert notification.</param>
        /// <param name="e">Routed event.</param>
        private static void Alert_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as RadDesktopAlert).Loaded -= Alert_Loaded;
            // The handler unsubscribes first so it runs once per alert; FirstOrDefault gives null
            // when the template has no text block named txtPatient.
            TextBlock txt = (sender as RadDesktopAlert).ChildrenOfType<TextBlock>().Where(x => x.Name == "txtPatient").FirstOrDefault();
            txt.Text = Patient;

            txt = (sender as RadDesktopAlert).ChildrenOfType<TextBlock>().Where(x => x.Name == "txtDateQM").FirstOrDefault();
            // The shown text is "datant du " followed by DateQM.
            txt.Text = String.Format("datant du " + DateQM);
        }

        #endregion Methods
    }
}
