/*
 * Handles events raised by elements in the ChoixPraticienRes resource templates. Most handlers
 * serve the tooth-number TextBox: PreviewTextInput filters keystrokes, TextChanged pulls focus
 * back to an emptied box, and GotFocus/LostFocus switch the bound ChoixPraticienViewModel's
 * selection mode on and off. Two more handlers adjust how Ctrl-clicks and the Return key are
 * routed.
 */
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AssistantBiblioCCAMLib.Resources {
    /// <summary>
    /// Logique d'interaction pour ChoixPraticienRes.xaml
    /// </summary>
    public partial class ChoixPraticienRes : ResourceDictionary {

        /// <summary>
        /// The non-digit characters DentsSaisieTB_PreviewTextInput lets through; it rejects every
        /// other non-digit character.
        /// </summary>
        public List<char> allowedLinkKeys { get; } = new List<char> { ';', '-' };

        public ChoixPraticienRes() {
            InitializeComponent();
        }

        private void ChoixPratGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is marked handled only while Ctrl is held, so handlers further along the
            // route that ignore handled events never see a Ctrl-click.
            e.Handled = (Keyboard.Modifiers == ModifierKeys.Control);
        }

        private void EdTarifActe_KeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.Return) {
                // Return moves focus to the previous element in tab order instead of reaching the
                // control, and the key is swallowed.
                var tr = new TraversalRequest(FocusNavigationDirection.Previous);
                if(Keyboard.FocusedElement is UIElement keyboardFocus) {
                    keyboardFocus.MoveFocus(tr);
                }
                e.Handled = true;
            }
        }

        private void DentsSaisieTB_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            e.Handled = true;
        }

        private void DentsSaisieTB_GotFocus(object sender, RoutedEventArgs e) {
            if(sender is TextBox BtMocleDent && BtMocleDent.DataContext is ChoixPraticienViewModel choixPraticienVM) {
                choixPraticienVM.SendSelectionMode(true);
            }

        }

        private void DentsSaisieTB_LostFocus(object sender, RoutedEventArgs e) {
            if(sender is TextBox BtMocleDent && BtMocleDent.DataContext is ChoixPraticienViewModel choixPraticienVM) {
                choixPraticienVM.SendSelectionMode(false);
            }
        }

        /// <summary>
        /// This runs before the box's text changes, so textBox.Text does not yet contain the
        /// keystroke. A digit is refused when it is above 8, or above 5 when the current last
        /// character is a digit over 4. For example, with text "1" an 8 passes, and with text "5" a
        /// 6 is refused.
        /// </summary>
        private void DentsSaisieTB_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            if(!string.IsNullOrEmpty(e.Text)) {
                var inputChar = e.Text.ToCharArray().Last();
                if(!Char.IsDigit(inputChar)) {
                    // valider les char de lien
                    if(!allowedLinkKeys.Contains(inputChar)) {
                        e.Handled = true;
                        return;
                    }
                }
                else {
                    if(byte.TryParse(inputChar.ToString(), out byte tooththNb)) {

                        byte subSetNbMax = 8;
                        if(sender is TextBox textBox && !string.IsNullOrEmpty(textBox.Text)) {
                            if(byte.TryParse(textBox.Text.Last().ToString(), out byte tooth2thNb) && tooth2thNb > 4) {
                                subSetNbMax = 5;
                            }
                        }

                        if(tooththNb > subSetNbMax) {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void DentsSaisieTB_TextChanged(object sender, TextChangedEventArgs e) {
            // When the text is cleared while the box lacks focus, Focus() raises GotFocus, which
            // switches selection mode back on through the handler above.
            if(sender is TextBox btMocleDent && string.IsNullOrWhiteSpace(btMocleDent.Text) && !btMocleDent.IsFocused) {
                btMocleDent.Focus();
            }

        }


    }
}
