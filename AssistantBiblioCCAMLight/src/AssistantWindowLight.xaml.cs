using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using Cyvelix.Presentation.Helpers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AssistantBiblioCCAMLib;
using AssistantBiblioCCAMLib.UserControls;
using AssistantBiblioCCAMLib.ViewModel;
using AssistantBiblioCCAMLight.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using Point = System.Drawing.Point;

namespace AssistantBiblioCCAMLight
{
    /// <summary>
    /// Interaction logic for AssistantWindowLight.xaml
    /// </summary>
    public partial class AssistantWindowLight : Window
    {
        #region Members

        /// <summary>Position d'apparition de la fenêtre à l'affichage de la fenêtre.</summary>
        private Point startupPoint;

        /// <summary>Cette variable détermine si on doit fermer l'assistant ou on doit simplement le cacher.</summary>
        private bool ForceClose = false;

        /// <summary>Indique si le traitement générique sur click gauche des ItemsControl est déjà en place.</summary>
        private static bool itemsControlHandlerRegistered = false;

        #endregion

        #region Properties

        /// <summary>
        /// Setting the point repositions the window at once. Loaded repositions it again once
        /// SizeToContent has given Width and Height their final values.
        /// </summary>
        public Point StartupPoint { get => startupPoint; set { startupPoint = value; SetWindowStartupPos(); } }

        #endregion

        #region Constructor(s)

        /// <summary>Initialise une nouvelle instance de la classe <see cref="AssistantWindowLight" />.</summary>
        public AssistantWindowLight()
        {
            // This must run before the subscriptions below, because BiblioActesLight and the other
            // named controls exist only after InitializeComponent.
            this.InitializeComponent();

            //On notifie le chargement de l'assistant
            this.Loaded += new RoutedEventHandler(AssistantWindowLight_Loaded);
            this.Closing += this.AssistantWindowLight_Closing;
            this.IsVisibleChanged += this.AssistantwindowLight_VisibilityChanged;

            //On s'abonne aux evenements de demande d'affichage d'un sous-groupe liée au contrôle.
            this.BiblioActesLight.OnActeSelection += this.OnActeSelection;

            //Mise en place d'un traitement générique sur click gauche pour tous les contrôles suivants nos contraintes. cf commentaire de la méthode
            if (!itemsControlHandlerRegistered)
            {
                itemsControlHandlerRegistered = true;
                EventManager.RegisterClassHandler(typeof(ItemsControl), UIElement.PreviewMouseLeftButtonUpEvent, new RoutedEventHandler(OnItemsControlMouseLeftButtonUp));
            }

            //Nous nous inscrivons aux réceptions de messages du type 'MINIMIZE' afin de détecter une éventuelle demande d'iconification de la fenêtre.
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, x =>
            {
                //si il demandent la minimisation, on minimise
                if (x.Notification == MvvmMessengerHelper.MINIMIZE)
                {
                    this.MinimizeWindow();
                    // Return here so that each message triggers at most one action.
                    return;
                }
                //si il demandent la maximisation
                if (x.Notification == MvvmMessengerHelper.MAXIMIZE)
                {
                    this.MaximizeWindow();
                }
            });

            //Au cas où la fenêtre est affichée à partir de la SplashWindow de Dromadaire.
            this.Loaded += (o, e) => this.SetWindowStartupPos();
        }
        #endregion

        #region Method(s)

        /// <summary>Positionne la fenêtre en fonction de sa position de départ.</summary>
        private void SetWindowStartupPos()
        {
            //Calcul du DPI Ratio (pour les DPI > 100%)
            var currentMonitorDpiRatios = WpfScreen.GetDpiScreenRatio(this);
            // When no ratio is available, 1 is used, so positions are taken unscaled.
            double dpiRatioX = (currentMonitorDpiRatios != null) ? currentMonitorDpiRatios[WpfScreen.DpiRation.MonitorDpiRatioX] : 1;
            double dpiRatioY = (currentMonitorDpiRatios != null) ? currentMonitorDpiRatios[WpfScreen.DpiRation.MonitorDpiRatioY] : 1;
            // StartupPoint is in device pixels, and dividing by the DPI ratio converts it to WPF
            // units. Example: ratio 1.5 and X 1500 give Left 1000.
            this.Left = this.StartupPoint.X / dpiRatioX;
            this.Top = this.StartupPoint.Y / dpiRatioY;

            //Calcul en cas de X/Y sorti de l'écran
            var sourceScreen = System.Windows.Forms.Screen.FromPoint(StartupPoint);
            Point sourceLocation = sourceScreen.Bounds.Location;
            // These give the far edges of the window in device pixels, relative to the screen
            // origin. Example at ratio 1: screen origin 0, working width 1920, X 1800 and Width
            // 300 give x = 2100, so Left moves back 180 to 1620. Only right and bottom overflow
            // are corrected.
            var x = StartupPoint.X - sourceLocation.X + Width * dpiRatioX;
            var y = StartupPoint.Y - sourceLocation.Y + Height * dpiRatioY;
            if (x > sourceScreen.WorkingArea.Width)
            {
                this.Left = this.Left - (x - sourceScreen.WorkingArea.Width) / dpiRatioX;
            }
            if (y > sourceScreen.WorkingArea.Height)
            {
                this.Top = this.Top - (y - sourceScreen.WorkingArea.Height) / dpiRatioY;
            }
        }

        /// <summary>Minimise la fenêtre.</summary>
        private void MinimizeWindow()
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>Maximise la fenêtre.</summary>
        private void MaximizeWindow()
        {
            // MAXIMIZE brings the window back to the Normal state. The window is never set to
            // Maximized.
            this.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Scroll à la fin du scroller des actes.
        /// </summary>
        /// <param name="sender">L'appelant.</param>
        /// <param name="e">Les arguments de l'événement.</param>
        private void ActeScroller_IsHitTestVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This scrolls to the bottom on every hit-test visibility change, whether it turns on
            // or off.
            this.ActesScroller.ScrollToBottom();
        }

        /// <summary>
        /// Le chargement de la fenêtre étant terminé appel le <see cref="ABCLightMainVM.NotifyAssistantLightCommand"/>
        /// </summary>
        /// <param name="sender">L'appelant.</param>
        /// <param name="e">Les arguments de l'événement.</param>
        private void AssistantWindowLight_Loaded(object sender, RoutedEventArgs e)
        {
            ((ABCLightMainVM)this.DataContext).NotifyAssistantLightCommand?.Execute(null);
        }

        /// <summary>
        /// Si la fenêtre ne se ferme pas alors on la cache.
        /// </summary>
        /// <param name="sender">L'appelant.</param>
        /// <param name="e">Les arguments de l'événement.</param>
        private void AssistantWindowLight_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ForceClose)
            {
                //On se désabonne de la sélection d'actes
                this.BiblioActesLight.OnActeSelection -= this.OnActeSelection;
                ABCLightMainVM vm = (ABCLightMainVM)ServiceLocator.Current.GetInstance<ABCLightMainVM>("ABCLightMainVM");
                if (vm != null)
                {
                    //Envoi de la commande de fermeture
                    vm.SendCloseCommand.Execute(null);
                }
            }
            else
            {
                // Cancelling the close and hiding the window keeps this instance alive so it can
                // be shown again. Only CloseWindow, which sets ForceClose, lets the window
                // actually close.
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Lorsque la fenêtre est "invisible" alors on la met dans un etat par défaut.
        /// </summary>
        /// <param name="sender">L'appelant.</param>
        /// <param name="e">Les arguments de l'événement.</param>
        private void AssistantwindowLight_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The reset runs only when the window becomes visible. MainExpandControl is reset
            // through the dispatcher, so it runs after the visibility change completes, while
            // BiblioActesLight is reset immediately.
            if ((bool)e.NewValue)
            {
                //On redirige sur la page d'acceuil de l'assistant
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { this.MainExpandControl.GoBackHome(true, true); }));
                //On fait un retour au groupes dans la biblio des Actes 
                this.BiblioActesLight.GoBackHome();
            }
        }

        /// <summary>
        /// Fermeture de l'assistant.
        /// </summary>
        public void CloseWindow()
        {
            // ForceClose must be set before Close, because the Closing handler reads it to decide
            // between closing and hiding.
            this.ForceClose = true;
            this.Close();
        }

        /// <summary>
        /// Met la fenêtre "on top"
        /// </summary>
        /// <param name="OnTop"></param>
        public void SetOnTop(bool OnTop)
        {
            this.Topmost = OnTop;
        }

        /// <summary>
        /// Méthode qui est invoquée lors d'une sélection d'acte
        /// </summary>
        /// <param name="sender">L'appelant.</param>
        /// <param name="e">Les arguments de l'événement.</param>
        private void OnActeSelection(object sender, EventArgs e)
        {
            //Affichage du Sous groupe (onglet de droite principal)
            this.MainExpandControl.AnimateBottomRightContent(true);
        }

        /// <summary>
        /// Méthode qui est invoquée lors d'un click sur le bouton précédent
        /// </summary>
        /// <param name="sender">L'appelant.</param>
        /// <param name="e">Les arguments de l'événement.</param>
        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            //Retour à la page d'accueil
            this.MainExpandControl.GoBackHome(true);
        }

        /// <summary>
        /// Méthode qui est invoquée lors d'un click sur le bouton suivant
        /// </summary>
        /// <param name="sender">L'appelant.</param>
        /// <param name="e">Les arguments de l'événement.</param>
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            //Affichage du contenu de droite
            this.MainExpandControl.AnimateBottomRightContent(true);
        }


        /// <summary>
        /// La méthode sert a traiter de manière non spécifique les clicks sur les différents itempscontrols ne permettant par nativement de traiter la sélection...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemsControlMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // The exact type comparison excludes subclasses such as ListBox, so only plain
            // ItemsControl sources are handled. The class handler fires for every ItemsControl in
            // the process, not only those in this window.
            if (e.Source.GetType() == typeof(ItemsControl))
            {
                if (((ItemsControl)e.Source).DataContext?.GetType() == typeof(ChoixPratActeComplementaire))
                {
                    (((ItemsControl)e.Source).DataContext as ChoixPratActeComplementaire).AutoCheckCommand.Execute(null);
                }
            }
        }
        #endregion

        private void desactivationCB_Checked(object sender, RoutedEventArgs e)
        {
            UpperBarGrid.Visibility = Visibility.Hidden;
            InfoGrid.Visibility = Visibility.Visible;
        }

        private void desactivationCB_Unchecked(object sender, RoutedEventArgs e)
        {
            UpperBarGrid.Visibility = Visibility.Visible;
            InfoGrid.Visibility = Visibility.Hidden;
        }

        private void desactivationText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // For a bool?, negating null gives null, so an indeterminate box stays indeterminate.
            desactivationCB.IsChecked = !desactivationCB.IsChecked;
        }

        private void EssayerBtn_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking the box raises Unchecked, which restores the upper bar and hides
            // InfoGrid.
            desactivationCB.IsChecked = false;
        }

        private void WindowCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // This goes through the Closing handler, so the window is only hidden unless
            // CloseWindow was used.
            Close();
        }

        private void WindowBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is needed because WindowStyle is None. It requires the left button to be
            // down, which this event guarantees.
            DragMove();
        }
    }
}
