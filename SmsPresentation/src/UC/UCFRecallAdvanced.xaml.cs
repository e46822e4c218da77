/*
 * Code-behind for the advanced recall grid: the user selects rows, then creates contact points,
 * removes them or cancels recalls for those rows through the RecallViewModel held in DataContext.
 * Rows are read from the grid by CurrentItemsInGrid. Selection is driven both by the select-all
 * checkbox and by OnProcessEntrySelectionChanged messages, and selectAllTransactionRunning keeps
 * the two from overwriting each other while select-all runs. Messenger messages that report the
 * start and end of long operations open and close one modal waiting screen, shared through
 * currentWaitingScreen. A month picker parses typed text with its own culture copy, and falls back
 * to spotting a month name alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.Presentation.ViewModel;
using Telerik.Windows.Controls.GridView;
using OblaDor.Sms.XClient.Service;
using OblaDor.Sms.Presentation.Views;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Logique d'interaction pour ucfrecalladvanced.xaml
    /// </summary>
    public partial class UCFRecallAdvanced : UserControl
    {
        /// <summary>
        /// Bubbling routed event, so handlers attached on ancestor elements receive it when the
        /// settings button is clicked; ShowSettings below exposes it as an ordinary CLR event.
        /// </summary>
        public static readonly RoutedEvent ShowSettingsEvent =
            EventManager.RegisterRoutedEvent("ShowSettingsEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCFRecallAdvanced));
        public event RoutedEventHandler ShowSettings
        {
            add { AddHandler(ShowSettingsEvent, value); }
            remove { RemoveHandler(ShowSettingsEvent, value); }
        }

        //Current waiting screen display
        private NewWaitView currentWaitingScreen;

        //Current transaction state
        private bool selectAllTransactionRunning = false;

        #region Constructor and Destructor

        /// <summary>
        /// Constructeur
        /// </summary>
        public UCFRecallAdvanced()
        {
            InitializeComponent();

            // A copy of CurrentCulture, so the month format stays the picker's own.
            MonthChoiceDateTimePicker.Culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            // Month and year only, for example a full month name followed by a four-digit year;
            // RadDateTimePicker_ParseDateTimeValue uses this same pattern to read typed text back.
            MonthChoiceDateTimePicker.Culture.DateTimeFormat.ShortDatePattern = "MMMM yyyy";

            //Interact with other panels events
            Messenger.Default.Register<OnProcessEntrySelectionChanged>(this, e => {
                // Ignored while SelectAll_Click is applying the checkbox state to every row, so
                // selection messages arriving during that loop cannot overwrite the state being
                // applied.
                if(!selectAllTransactionRunning)
                {
                    // Posted to the dispatcher because the checkbox and the buttons may only be
                    // touched on the UI thread.
                    Dispatcher.BeginInvoke(new Action(() => {
                        cbSelectAll.IsChecked = e.SelectionState;
                        ManageAddAndRemoveActionState();
                    }));
                }
            });
            Messenger.Default.Register<OnCreateRecallContactPoints>(this, e =>
            {
                if(e.Running)
                {
                    Dispatcher.BeginInvoke(new Action(() => {
                        // ShowDialog blocks this dispatched action until the window closes. The
                        // later message with Running false closes it through currentWaitingScreen,
                        // which all three operations share.
                        currentWaitingScreen = new NewWaitView("Création des points de contact");
                        currentWaitingScreen.ShowDialog();
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() => {
                        // Null if no start message came first, and skipped if the window is
                        // already closed, so an unmatched or repeated end message does nothing.
                        if(currentWaitingScreen != null && currentWaitingScreen.IsVisible)
                        {
                            currentWaitingScreen.Close();
                        }
                    }));
                }
            });
            // Same open and close handling as above, for removing contact points.
            Messenger.Default.Register<OnRemoveRecallContactPoints>(this, e =>
            {
                if(e.Running)
                {
                    Dispatcher.BeginInvoke(new Action(() => {
                        currentWaitingScreen = new NewWaitView("Suppression des points de contact");
                        currentWaitingScreen.ShowDialog();
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() => {
                        if(currentWaitingScreen != null && currentWaitingScreen.IsVisible)
                        {
                            currentWaitingScreen.Close();
                        }
                    }));
                }
            });
            // Same open and close handling again, for cancelling recalls.
            Messenger.Default.Register<OnCancelRecalls>(this, e =>
            {
                if(e.Running)
                {
                    Dispatcher.BeginInvoke(new Action(() => {
                        currentWaitingScreen = new NewWaitView("Suppression des rappels");
                        currentWaitingScreen.ShowDialog();
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() => {
                        if(currentWaitingScreen != null && currentWaitingScreen.IsVisible)
                        {
                            currentWaitingScreen.Close();
                        }
                    }));
                }
            });
        }
        #endregion

        private void ManageAddAndRemoveActionState()
        {
            // The three action buttons are disabled only when the select-all box is unchecked
            // (false). A checked or indeterminate state enables them: with IsChecked null,
            // !HasValue is true and the expression short-circuits to true.
            btAddContactPoints.IsEnabled = 
                btCancelRecall.IsEnabled = 
                    btRemoveContactPoints.IsEnabled = !cbSelectAll.IsChecked.HasValue || cbSelectAll.IsChecked.Value;
        }

        /// <summary>
        /// Manage special date format in grid month filter
        /// </summary>
        private void RadDateTimePicker_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            DateTime parsedDateTime;
            // First tries the picker's own month-year pattern, then a two-digit-year variant, both
            // read with the picker's culture.
            if (DateTime.TryParseExact(args.TextToParse, new [] {MonthChoiceDateTimePicker.Culture.DateTimeFormat.ShortDatePattern, "MMMM yy"}, MonthChoiceDateTimePicker.Culture, DateTimeStyles.None, out parsedDateTime))
            {
                args.Result = parsedDateTime;
            }
            else
            {
                //If full date could not be parsed around local culture, try with the month spelling only
                var textToParse = RemoveDiacritics(args.TextToParse.ToLower());
                // The fallback compares lowercase, accent-free text against the current culture's
                // month names, so a name typed without accents or capitals still matches.
                var currentFrenchCulture = CultureInfo.CurrentCulture.DateTimeFormat;
                var monthNumber = 0;
                // monthNumber ends as the index of the first month name found in the text; a match
                // on the third name stops it at 2.
                foreach (var frenchMonth in currentFrenchCulture.MonthNames)
                {
                    if(textToParse.Contains(RemoveDiacritics(frenchMonth.ToLower())))
                    {
                        break;
                    }
                    monthNumber++;
                }

                // With no match before index 12, the text is rejected.
                if(monthNumber < 12)
                {
                    // The year is always the current year and the day is always 1, so index 2
                    // gives the first day of month 3 of this year.
                    args.Result = new DateTime(DateTime.Now.Year, monthNumber + 1, 1);
                }
                else
                {
                    args.IsParsingSuccessful = false;
                }
            }
        }

        private static string RemoveDiacritics(string text)
        {
            // FormD splits accented letters into a base letter plus combining marks. Those marks
            // are dropped below, and FormC recomposes what remains, so "é" becomes "e".
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var character in normalizedString)
            {
                var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(character);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(character);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        #region Rappels actions

        /// <summary>
        /// Relier les patients à la campagne courante
        /// </summary>
        private async void BindAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only selected rows with CanBeCreated set are sent. Any failure, including a
                // DataContext that is not a RecallViewModel, shows an error flash instead of
                // escaping this async void handler.
                await ((RecallViewModel)DataContext).CreateAllMissingContactPointsAsync(CurrentItemsInGrid.Where(x => x.CanBeCreated && x.IsSelected));
            }
            catch
            {
                Flash.Error("Impossible d'accéder aux données");
            }
        }

        /// <summary>
        /// Délier les patients à la campagne courante
        /// </summary>
        private async void UnBindAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same as BindAll_Click, but for selected rows that have CanBeRemoved set.
                await ((RecallViewModel)DataContext).RemoveAllContactPointsAsync(CurrentItemsInGrid.Where(x => x.CanBeRemoved && x.IsSelected));
            }
            catch
            {
                Flash.Error("Impossible d'accéder aux données");
            }
        }

        #endregion

        #region Habilliage grid

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Set before any row is touched and cleared in finally, so the constructor's selection
            // handler stays muted during the loop even if it throws.
            selectAllTransactionRunning = true;
            try
            {
                var model = (RecallViewModel)DataContext;
                // An indeterminate (null) checkbox changes no rows.
                if (cbSelectAll.IsChecked != null)
                {
                    // All is used only to visit every row; the lambda always returns true, so no
                    // row is skipped.
                    CurrentItemsInGrid.All(x =>
                    {
                        x.IsSelected = cbSelectAll.IsChecked.Value;
                        return true;
                    });
                    ManageAddAndRemoveActionState();
                }
            }
            catch
            {
                Flash.Error("Impossible d'accéder aux données");
            }
            finally
            {
                selectAllTransactionRunning = false;
            }
        }
        #endregion

        #region liste selectionnée
        private List<RecallProcessDetailViewModel> CurrentItemsInGrid
        {
            get
            {
                var existingItems = new List<RecallProcessDetailViewModel>();
                try
                {
                    // Rows that are not RecallProcessDetailViewModel are ignored.
                    foreach (var item in ((DataControl)_detailsListGrid).Items)
                    {
                        var existingItem = item as RecallProcessDetailViewModel;
                        if (existingItem != null)
                            existingItems.Add(existingItem);
                    }
                }
                catch
                {
                    // Any failure while reading gives an empty list, so callers act on no rows
                    // rather than on a partial set.
                    existingItems.Clear();
                }
                return existingItems;
            }
        }
        #endregion

        private void ShowSettings_Click(object sender, RoutedEventArgs e)
        {
            // Raised on this control, so it bubbles up to ancestors listening for
            // ShowSettingsEvent.
            RaiseEvent(new RoutedEventArgs(ShowSettingsEvent));
        }

        private void CancelRecall_Click(object sender, RoutedEventArgs e)
        {
            // Cancellation runs only after a yes answer and applies to every selected row with no
            // CanBe filter; errors show the same flash.
            Sms.XClient.Service.Mailer.AskYesNo(this, new OnAskYesNoEventArgs
            {
                Question = "Etes-vous sûr(e) de vouloir annuler les rappels sur les patients sélectionnés ?",
                ResponseHandler = async (o, e2) =>
                {
                    if (e2.Yes)
                    {
                        try
                        {
                            await ((RecallViewModel)DataContext).CancelRecallsAsync(CurrentItemsInGrid.Where(x => x.IsSelected));
                        }
                        catch
                        {
                            Flash.Error("Impossible d'accéder aux données");
                        }
                    }
                }
            });
        }

        private void GoToAccountPage(object sender, MouseButtonEventArgs e)
        {
            // Clicking the account link navigates to the account page through RouteManager.
            RouteManager.ToPage(Page.Account);
        }
    }
}
