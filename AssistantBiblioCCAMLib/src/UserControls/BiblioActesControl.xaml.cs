/*
 * Code-behind for a two-faced flip panel that searches for and picks acts, with a teeth entry box,
 * a care-date picker and a search box. The Loaded handler fetches four storyboards and turns the
 * panel to its front face. It also subscribes to view-model messages keyed by the current context
 * name. Act picks arrive through ActeSelectedCommand or those messages and all go through
 * BehaveOnActeSelected. That method uses the bFlipped flag to choose which flip storyboard to run,
 * and GoBackHome resets the flag. Other handlers filter what is typed into the teeth and date
 * fields, move keyboard focus, and clear the view model's ResetFields flag.
 */
using AssistantBiblioCCAMLib.Controls;
using AssistantBiblioCCAMLib.ViewModel;
using AssistantContext;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace AssistantBiblioCCAMLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour BiblioActesControl.xaml
    /// </summary>
    public partial class BiblioActesControl : UserControl
    {
        /// <summary>
        /// Tracks which face is showing: false for the front, true for the back. Only code that
        /// starts a storyboard changes it, so it holds true only if every flip goes through that
        /// code.
        /// </summary>
        private bool bFlipped = false;

        /// <summary>
        /// Filled from resources in the Loaded handler, so all four are null until the control has
        /// loaded.
        /// </summary>
        public Storyboard AtFrontStoryBoard { get; private set; }
        public Storyboard AtBackStoryBoard { get; private set; }
        public Storyboard FlipToBackStoryBoard { get; private set; }
        public Storyboard FlipToFrontStoryBoard { get; private set; }

        /// <summary>
        /// The only non-digit characters the teeth box accepts. Any other non-digit keystroke is
        /// rejected in DentsSaisieTB_PreviewTextInput.
        /// </summary>
        public List<char> allowedLinkKeys { get; } = new List<char>() { ';', '-' };

        public BiblioActesControl()
        {
            this.InitializeComponent();
            this.Loaded += BiblioActesControl_Loaded;
            // Relays selections made in the favourites list through this control's own
            // OnActeSelection event.
            BiblioFavoris.OnFavoriSelection += OnFavoriSelection;
            this.IsVisibleChanged += BiblioActesControl_IsVisibleChanged;
        }

        private void BiblioActesControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the control becomes visible. Focus is queued at Render priority so it
            // is set after the pending visibility change and layout, not inside the handler. An
            // empty teeth box gets focus first; otherwise the search box does.
            if (e.NewValue is bool && ((bool)e.NewValue))
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (string.IsNullOrWhiteSpace(DentsSaisieTB.Text))
                        Keyboard.Focus(this.DentsSaisieTB);
                    else
                        Keyboard.Focus(this.TBRecherche);
                }), DispatcherPriority.Render);
            }
        }

        #region OnActeSelection

        public event System.EventHandler OnActeSelection;

        #endregion

        /// <summary>
        /// Set once in the Loaded handler from the view model's CurrentContext. While it stays
        /// null, no messenger subscription is made.
        /// </summary>
        private IContext _context
        {
            get;
            set;
        }

        /// <summary>
        /// Puts the pivot of the scale and skew transforms at the centre of the tab control, so the
        /// flip turns about the middle. For example, an 800×600 tab control gives a centre of (400,
        /// 300). ActualWidth and ActualHeight are only meaningful after layout, which is why the
        /// Loaded handler calls this.
        /// </summary>
        public void UpdateFlipPanelScaleTransform()
        {
            contentRootScaleTransform.CenterX = BiblioTabControl.ActualWidth / 2.0;
            contentRootScaleTransform.CenterY = BiblioTabControl.ActualHeight / 2.0;
            contentRootSkewTransform.CenterX = BiblioTabControl.ActualWidth / 2.0;
            contentRootSkewTransform.CenterY = BiblioTabControl.ActualHeight / 2.0;
        }

        private void BiblioActesControl_Loaded(object sender, RoutedEventArgs e)
        {
            AtFrontStoryBoard = TryFindResource("FrontStoryBoard") as Storyboard;
            AtBackStoryBoard = TryFindResource("BackStoryBoard") as Storyboard;
            FlipToBackStoryBoard = TryFindResource("FlipToBack") as Storyboard;
            FlipToFrontStoryBoard = TryFindResource("FlipToFront") as Storyboard;

            // The transform centres must be set before the first storyboard runs, or the animation
            // pivots at the wrong point.
            UpdateFlipPanelScaleTransform();
            AtFrontStoryBoard.Begin();

            // The control always starts with the smart-assist toggle checked.
            bSmartAssist.IsChecked = true;

            try
            {
                var vm = DataContext as BiblioActesViewModel;
                if (vm != null)
                {
                    _context = vm.CurrentContext;
                }
            }
            catch { }

            if (_context != null)
            {
                // Registered without a token, so it receives reset notifications sent without a
                // token, whatever the context. The other three subscriptions use the context name
                // as a token and receive only messages sent for this context.
                Messenger.Default.Register<ModuleAppelantNotificationMessage>(this, _ =>
                {
                    // Handlers can run off the UI thread, so storyboard and focus work is
                    // marshalled onto it.
                    if (_.Notification == MvvmMessengerHelper.RESET)
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            GoBackHome();
                        });
                });

                Messenger.Default.Register<ChoixPraticienNotificationMessage>(this, _context.ContextName, _ =>
                {
                    if (_.Notification == MvvmMessengerHelper.ADDACTE)
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            BehaveOnActeSelected(_.ChoixBase);
                        });
                });

                Messenger.Default.Register<FavoriNotificationMessageAction<SuccessCallbackArgs>>(this, _context.ContextName, notificationMessage =>
                {
                    if (notificationMessage.Notification == MvvmMessengerHelper.LOADFAVORI)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            // A new, empty search element sends BehaveOnActeSelected down its
                            // act-selected branch. That branch clears the search and raises
                            // OnActeSelection.
                            BehaveOnActeSelected(new ElementRechercheActe());
                        });
                    }
                });

                Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, _context.ContextName, notificationMessage =>
                {
                    if (notificationMessage.Notification == MvvmMessengerHelper.END_ADD_ACTE_BY_KEYBOARD)
                    {
                        // After a keyboard-driven add, focus goes to the search box when the teeth
                        // toggle is checked, and to the teeth box otherwise.
                        if (DentsButtonCheckTB.IsChecked.HasValue && DentsButtonCheckTB.IsChecked.Value)
                        {
                            TBRecherche.Focus();
                        }
                        else
                            DentsSaisieTB.Focus();
                    }
                });
            }
        }

        private void OnFavoriSelection(object sender, EventArgs e)
        {
            OnActeSelection?.Invoke(sender, e);
        }

        /// <summary>
        /// Before Loaded has run, AtFrontStoryBoard is null, so this does nothing and bFlipped
        /// keeps its value.
        /// </summary>
        public void GoBackHome()
        {
            if (AtFrontStoryBoard != null)
            {
                AtFrontStoryBoard.Begin();
                bFlipped = false;
            }
        }

        private void SmartTooth_Checked(object sender, RoutedEventArgs e)
        {
            SmartCCAMExpander?.AnimateBottomRightContent(true, false);
        }

        private void SmartAssist_Checked(object sender, RoutedEventArgs e)
        {
            SmartCCAMExpander?.GoBackHome(true, false);
        }

        /// <summary>
        /// There are two branches. The first is a plain button with no search element as its
        /// DataContext while the front is showing, or the button named BackToBiblioBtn on either
        /// face; it toggles the face. The second is a search element, or a button bound to one; it
        /// finishes an act selection. Any other sender is ignored.
        /// </summary>
        private void BehaveOnActeSelected(object sender)
        {
            if ((!bFlipped && sender is Button && !((sender as Button).DataContext is ElementRechercheActe)) || ((sender as Button) != null && (sender as Button).Name == "BackToBiblioBtn"))
            {
                if (bFlipped)
                    FlipToFrontStoryBoard.Begin();
                else
                    FlipToBackStoryBoard.Begin();

                // The flag is toggled only after the storyboard starts, so it always names the
                // face being animated to.
                bFlipped = !bFlipped;
            }
            else if (sender is ElementRechercheActe || ((sender as Button) != null && (sender as Button).DataContext is ElementRechercheActe))
            {
                TBRecherche.Clear();

                OnActeSelection?.Invoke(this, new System.EventArgs());

                // The view model must be exactly BiblioActesViewModel; a derived type does not
                // match this test.
                if (DataContext.GetType() == typeof(BiblioActesViewModel))
                {
                    var bvm = DataContext as BiblioActesViewModel;
                    if (!bvm.LightMode)
                    {
                        // Only an element passed in directly gets here. A button bound to an
                        // element has submit null here, so the face stays as it is.
                        ElementRechercheActe submit = sender as ElementRechercheActe;
                        if (submit != null)
                        {
                            // The panel returns to the front only when the element is not flagged
                            // FromCyvelixParamNGAPOrHN and the Bibliothèque tab is not selected.
                            if (!submit.FromCyvelixParamNGAPOrHN && BiblioTabControl.SelectedItem != Bibliothèque)
                            {
                                if (bFlipped)
                                {
                                    FlipToFrontStoryBoard.Begin();
                                    bFlipped = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        private RelayCommand<object> _acteSelectedCommand;

        public RelayCommand<object> ActeSelectedCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return _acteSelectedCommand ?? (_acteSelectedCommand = new RelayCommand<object>(sender =>
                {
                    BehaveOnActeSelected(sender);
                }));
            }
        }

        private void bReinitRecherche_Click(object sender, RoutedEventArgs e)
        {
            TBRecherche.Text = string.Empty;
        }

        private void DentsSaisieTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            var bvm = DataContext as BiblioActesViewModel;
            if (bvm!=null)
            {
                // Any edit to the teeth text clears ResetFields. The lost-focus and mouse-enter
                // handlers below do the same.
                bvm.ResetFields = false;
            }
        }

        private void TBRecherche_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                TBRecherche.Clear();
        }

        private void DatepickerBiblio_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var txtDate = (DatePicker)sender;
            // The pattern matches any character other than a digit or '/'. Input holding such a
            // character is marked handled and never reaches the field: "12/" is kept, while "a" or
            // "." is dropped.
            Regex regex = new Regex("[^0-9/]");
            e.Handled = regex.IsMatch(e.Text);

        }

        /// <summary>
        /// Moves focus on from whatever element has keyboard focus, which is not always the sender.
        /// Nothing happens if that element is not a UIElement.
        /// </summary>
        private void MoveFocusNextElement()
        {
            var fwdElement = Keyboard.FocusedElement as UIElement;
            if (fwdElement != null)
            {
                fwdElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void DatePickerBiblio_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e != null)
            {
                if (e.Key == Key.Enter)
                {
                    MoveFocusNextElement();
                    // Marking Enter as handled stops it from doing anything else after focus has
                    // moved.
                    e.Handled = true;
                }
            }
        }

        private void DentsSaisieTB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e != null)
            {
                if (e.Key == Key.Enter)
                {
                    MoveFocusNextElement();
                    e.Handled = true;
                }
            }
        }

        private void DentsSaisieTB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text))
            {
                // Only the last character of the composed text is checked.
                char cViewed = e.Text.ToCharArray().Last();
                if (!char.IsDigit(cViewed))
                {
                    if (!allowedLinkKeys.Contains(cViewed))
                        e.Handled = true;
                }
                else
                {
                    byte bValue;
                    if (byte.TryParse(cViewed.ToString(), out bValue))
                    {
                        // A typed digit above 8 is rejected. When the current text ends in a digit
                        // above 4, the limit drops to 5. For example, with text "5", typing 6 is
                        // rejected and 5 is accepted; with text "3", any digit up to 8 is
                        // accepted. The check uses the last character of the whole text, not the
                        // character before the caret.
                        byte max = 8;
                        TextBox tbValue = sender as TextBox;
                        if (tbValue!=null && (!string.IsNullOrEmpty(tbValue.Text)))
                        {
                            byte bTxtValue;
                            if (byte.TryParse(tbValue.Text.Last().ToString(), out bTxtValue))
                            {
                                if (bTxtValue > 4)
                                    max = 5;
                            }
                        }

                        if (bValue > max)
                            e.Handled = true;
                    }
                }
            }
        }

        private void DentsSaisieTB_LostFocus(object sender, RoutedEventArgs e)
        {
            var bvm = DataContext as BiblioActesViewModel;
            if (bvm != null)
            {
                bvm.ResetFields = false;
            }
        }

        private void DentsSaisieTB_MouseEnter(object sender, MouseEventArgs e)
        {
            var bvm = DataContext as BiblioActesViewModel;
            if (bvm != null)
            {
                bvm.ResetFields = false;
            }
        }

        private void datepickerBiblio_CalendarClosed(object sender, RoutedEventArgs e)
        {
            // Queued at DataBind priority so it runs after the calendar has closed. Focus goes
            // back to the picker and then on to the teeth box.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                datepickerBiblio.Focus();
                if (Keyboard.FocusedElement != DentsSaisieTB)
                    Keyboard.Focus(this.DentsSaisieTB);
            }), DispatcherPriority.DataBind);
        }

        private void DentsSaisieTB_GotFocus(object sender, RoutedEventArgs e)
        {
            var bvm = this.DataContext as BiblioActesViewModel;
            try
            {
                if (bvm != null)
                {
                    // Any exception from pushing the teeth selection is swallowed, so focusing the
                    // box never fails.
                    bvm.SendDentsSelection();
                }
            }
            catch { }

        }

        private void datepickerBiblio_LostFocus(object sender, RoutedEventArgs e)
        {
            RadMaskedDateTimeInputWithDropDown rmask = sender as RadMaskedDateTimeInputWithDropDown;
            if (rmask!=null)
            {
                // When the masked date input holds a validation error as it loses focus, the care
                // date in the view model is reset to the current date and time.
                if (Validation.GetHasError(rmask))
                {
                    var bvm = this.DataContext as BiblioActesViewModel;
                    if (bvm!=null)
                        bvm.DateSoin = DateTime.Now;
                }
            }
        }
    }
}
