/*
 * A card-reading window that can be closed by a messenger broadcast, the quit button or Escape,
 * and that announces its own closing so other listeners can react.
 */
using MahApps.Metro;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using LordaLin.Services;

namespace LordaLin.Windows
{
    /// <summary>
    /// Interaction logic for CarteVitaleWindow.xaml
    /// </summary>
    public partial class CarteVitaleWindow : Window
    {
        public CarteVitaleWindow()
        {
            // Inclusion des ressources de style non appliquées automatiquement
            try
            {
                // Merged before InitializeComponent so that styles from Generic.xaml are available
                // when the XAML loads; a failure to load the dictionary is swallowed, and the
                // window opens without those styles.
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(@"pack://application:,,,/LordaLin;component/Themes/Generic.xaml") });
            }
            catch
            { }
            InitializeComponent();

            // Every NotificationMessage reaches this handler, including the closing notice this
            // window sends itself; only CLOSE_CARTEVITALEWINDOW triggers an action.
            Messenger.Default.Register<NotificationMessage>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.CLOSE_CARTEVITALEWINDOW)
                    this.Close();
            });
            this.Closing += (o, e) =>
            {
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(this, MvvmMessengerHelper.CARTEVITALEWINDOW_CLOSING));
            };

            this.KeyDown += (o,e) =>
            {
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            };
            this.Loaded += (o, e) =>
            {
                try
                {
                    // Registration with the interop service waits for Loaded; any error, including
                    // a missing service, is ignored.
                    ServiceLocator.Current.GetInstance<IWindowInteropHelperService>().RegisterWindow(WindowName.CarteVitaleWindow, this);
                }
                catch { }
            };
        }


        #region Commands handlers
        private void QuitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Events handlers
        private void WindowTopBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

        #region INITIALES
        private void edForceFiche_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text that contains a character other than a digit or slash: typing
            // 3 or / passes, while typing a sets Handled and the character is dropped.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9/]");
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion

    }
}
