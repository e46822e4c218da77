/*
 * Code-behind for the acts-entry assistant window, which hides instead of closing so that the same
 * instance can be shown again with ShowWindow. A real close happens only after CloseWindow sets
 * ForceClose. The Closing handler then unsubscribes from BiblioActes and runs SendCloseCommand.
 * Any other close runs OnHidingCommand, hides the window and raises OnHidingWindow. The
 * constructor also sets up global class handlers, a messenger subscription that drives Topmost,
 * and an Escape shortcut. Button and mouse handlers forward to ABCLibMainVM, taken from
 * DataContext or from the service locator.
 */
using AssistantBiblioCCAMLib.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Managers;
using CommonServiceLocator;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;

namespace AssistantBiblioCCAMLib
{
    /// <summary>
    /// Logique d'interaction pour AssistantWindowStandard.xaml
    /// </summary>
    public partial class AssistantWindowStandard : MahApps.Metro.Controls.MetroWindow
    {
        // Lorsque la fenetre doit tre cache mais reste ouverte
        public event EventHandler OnHidingWindow;

        /// <summary>
        /// Set only by CloseWindow. While it is false, every close request is turned into a hide,
        /// including Escape and the title-bar cross.
        /// </summary>
        bool ForceClose = false;

        /// <summary>
        /// Static because a class handler applies to every ItemsControl in the process. Without
        /// this guard, each new window would add another handler, and one click would run
        /// AutoCheckCommand several times.
        /// </summary>
        static bool ItemsControlClickHandlerRegistered = false;

        public AssistantWindowStandard()
        {
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
            this.InitializeComponent();

            // This class handler is added on each construction. It selects the whole content of
            // any TextBox when that box gains keyboard focus.
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText));

            SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
            Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);

            if (!ItemsControlClickHandlerRegistered)
            {
                ItemsControlClickHandlerRegistered = true;
                EventManager.RegisterClassHandler(typeof(ItemsControl), UIElement.PreviewMouseLeftButtonUpEvent, new RoutedEventHandler(OnItemsControlMouseLeftButtonUp));
            }

            BiblioActes.OnActeSelection += OnBiblioActesSelection;

            // The registration is token-scoped, so only AppMessage instances sent with
            // ChangeTopMostState change Topmost.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<AppMessage>(this, AppMessengerToken.ChangeTopMostState, x =>
            {
                this.Topmost = x.OnTop;
            });

            this.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    ABCLibMainVM Datacontext = DataContext as ABCLibMainVM;
                    if (Datacontext != null)
                    {
                        // If ActesChoisis is null, the comparison yields false and the window
                        // closes without a prompt. Any answer other than Yes keeps it open.
                        if (Datacontext.ActesChoisis?.Count > 0)
                        {
                            if (MessageControlManager.ShowJDialog(new WindowInteropHelper(this).Handle,
                                "Saisie d'actes",
                                "Les actes ajoutés vont être perdus !" + Environment.NewLine + "Voulez-vous vraiment quitter la saisie d'actes ?",
                                MsgType.Normal, new[] { MsgResponse.Yes, MsgResponse.Cancel }, MsgResponse.None) != MsgResponse.Yes)
                                return;
                        }
                        // Passes through MainWindow_Closing, so unless ForceClose is set this only
                        // hides the window.
                        Close();
                    }
                }
            };
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            /* Si la fermeture est forcé à l'initiative de Messenger donc dans la vm */
            if (ForceClose)
            {
                BiblioActes.OnActeSelection -= OnBiblioActesSelection;
                // Fetched by key from the service locator rather than from DataContext. The close
                // goes ahead even when the lookup returns null.
                ABCLibMainVM MainVM = ServiceLocator.Current.GetInstance<ABCLibMainVM>("ABCLibMainVM");
                if (MainVM != null)
                    MainVM.SendCloseCommand.Execute(null);
                return;
            }

            /* Si la croix est cliqué on cancel */
            e.Cancel = true;

            /* On dit a la vm que la fenetre se ferme */
            ABCLibMainVM MainVMDatacontext = ServiceLocator.Current.GetInstance<ABCLibMainVM>("ABCLibMainVM");
            MainVMDatacontext?.OnHidingCommand.Execute(null);

            /* On cache la fenetre et on l'event la fenetre a été cache */
            this.Hide();

            // Raised after Hide, with the original sender passed on.
            OnHidingWindow?.Invoke(sender, new EventArgs());
        }
        public void ShowWindow()
        {
            // Before each show, the acts library's care date is set to today with no time part,
            // and ResetFields is set to true.
            if (BiblioActes?.DataContext is BiblioActesViewModel DataContext)
            {
                DataContext.DateSoin = DateTime.Now.Date;
                DataContext.ResetFields = true;
            }

            Show();
        }
        public void CloseWindow()
        {
            ForceClose = true;
            this.Close();
        }
        public void SetOnTop(bool OnTop)
        {
            this.Topmost = OnTop;
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            BiblioActes.UpdateFlipPanelScaleTransform();
        }

        private void OnItemsControlMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Uses an exact type comparison, so ListBox and other ItemsControl subclasses are
            // ignored. The command runs only when the DataContext is exactly
            // ChoixPratActeComplementaire.
            if (e.Source.GetType() == typeof(ItemsControl))
                if (((ItemsControl)e.Source).DataContext?.GetType() == typeof(ChoixPratActeComplementaire))
                    ((e.Source as ItemsControl).DataContext as ChoixPratActeComplementaire).AutoCheckCommand.Execute(null);
        }

        private void OnBiblioActesSelection(object sender, EventArgs e)
        {
            ActesScroller.ScrollToBottom();
        }

        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
                textBox.SelectAll();
        }

        private void BtnParamAssistant_Click(object sender, RoutedEventArgs e)
        {
            // The nested initializer sets Owner on the ParamWindow instance that ParametrageWindow
            // already holds, so the modal dialog is owned by this window.
            ParametrageWindow ParamWindowContainer = new ParametrageWindow
            {
                ParamWindow =
                {
                    Owner = this
                }
            };

            ParamWindowContainer.ParamWindow.ShowDialog();
        }

        private async void MainAssistantWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks in the working area that fall outside the practitioner chooser and the dental
            // diagram notify the view model. The zone-selector popup closes only after that await
            // completes, or at once when the condition fails.
            if (WorkingGrid.IsMouseOver && !ControlChoixPraticien.IsMouseOver && SchemaDentaireLib.IsMouseOver == false)
                if (DataContext is ABCLibMainVM MainVM)
                    await MainVM.UserClickedSomewhereInTheWindowAsync();

            SchemaDentaireLib.ClosePopupZoneSelector();
        }

        private void MainAssistantWindow_Deactivated(object sender, EventArgs e)
        {
            SchemaDentaireLib.ClosePopupZoneSelector();
        }

        private void BtnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            // Runs when the message control returns an answer. Only Yes deletes all pending acts.
            DisplayMessageCallbackAction Callback = response =>
            {
                if (response == MsgResponse.Yes)
                {
                    ABCLibMainVM MainVM = ServiceLocator.Current.GetInstance<ABCLibMainVM>("ABCLibMainVM");
                    MainVM?.DeleteAllCommand.Execute(null);
                }
            };

            MessageControlManager.GetInstance.DisplayMessage(this, "", MainAssistantMessageControl.Name,
                MsgType.Validation, "Suppression des actes", "Confirmez-vous la suppression de tous les actes en attente de validation ?", Callback,
                MsgResponse.Yes, MsgResponse.No);
        }

        private void LbDevis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The popup is part of the window template, so it is looked up by name there. Any
            // selection change closes it.
            Popup PopupDevis = Template.FindName("popupDevis", this) as Popup;
            if (PopupDevis != null)
                PopupDevis.IsOpen = false;
        }

        private void ActesScroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer Scroller = sender as ScrollViewer;

            if (Scroller != null)
            {
                // Scrolls by the raw wheel delta. For example, one notch up gives a Delta of 120
                // and moves the offset 120 units toward the top.
                Scroller.ScrollToVerticalOffset(Scroller.VerticalOffset - e.Delta);
                e.Handled = true; // Empeche l'evenement de refire sur le scroller parent
            }
        }
    }
}
