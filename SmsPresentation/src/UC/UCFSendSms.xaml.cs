using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.Domain.Entities;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Logique d'interaction pour UCFSendSms.xaml
    /// </summary>
    public partial class UCFSendSms : UserControl
    {
        /// <summary>
        /// Matches any single non-digit character, so IsMatch returning true means the text must be
        /// rejected.
        /// </summary>
        Regex _regex = new Regex("[^0-9]"); //regex that matches disallowed text

        public UCFSendSms()
        {
            this.InitializeComponent();
            
        }

        private bool OnlyNumbers(string txt)
        {
            return this._regex.IsMatch(txt);
        }
        private void OnlyNumericChars(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed text: "7" passes, while "a" or "+" never
            // reaches the field.
            e.Handled = this._regex.IsMatch(e.Text);
        }

        private void OnlyNumercChars(object sender, KeyEventArgs e)
        {
            Console.Out.Write(e.ToString());
        }

        private void OnPaste(Object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                // Passing true also accepts data that can be converted to text.
                if (e.SourceDataObject.GetDataPresent(DataFormats.Text, true))
                {
                    string txt = e.SourceDataObject.GetData(DataFormats.Text) as string;
                    // The whole paste is cancelled if any character is a non-digit, so "0612" is
                    // accepted but "06 12" is refused because of the space.
                    if (this._regex.IsMatch(txt))
                    {
                        e.CancelCommand(); ;
                    }
                }
            }
            catch
            {

            }
            ;
        }


        private void ListView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Mettre le focus sur la dernière textbox 
                if (receiverListView.Items.Count > 0)
                {

                    // Only the last receiver's field gets the focus, whichever item was clicked; a
                    // container not yet generated makes this throw, and the catch leaves the focus
                    // unchanged.
                    ListViewItem lastItem = (ListViewItem)receiverListView.ItemContainerGenerator.ContainerFromIndex(receiverListView.Items.Count - 1);
                    TextBox phoneBox = (FindByName("phoneBox", lastItem)) as TextBox;
                    // Puts the caret after the existing digits instead of selecting them.
                    phoneBox.Select(phoneBox.Text.Length, 0);

                    Keyboard.Focus(phoneBox);
                }
            }
            catch
            {
            }


        }

        /// <summary>
        /// Parcours l'arbre visuel pour trouver l'élément visuel de l'arbre visuel correspondant au nom fourni en paramètre 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        private FrameworkElement FindByName(string name, FrameworkElement root)
        {
            // Depth-first search with an explicit stack; the first element whose Name matches is
            // returned, and null when nothing matches or the walk throws.
            try
            {
                // Utilisation d'une liste stack ("pile)" comme variable de parcours d'arbre
                Stack<FrameworkElement> tree = new Stack<FrameworkElement>();
                // Ajouter la root dans l'arbre de parcours
                tree.Push(root);
                // Tant qu'il reste des éléments dans l'arbre de parcours
                while (tree.Count > 0)
                {

                    // Récupérer le dernier élément de l'arbre de parcours
                    FrameworkElement current = tree.Pop();
                    // Si il est le résultat attendu
                    if (current.Name == name)
                    {
                        // Retourner le résultat
                        return current;
                    }

                    // récupérer les enfants
                    int count = VisualTreeHelper.GetChildrenCount(current);
                    // Pour chacun d'entre eux
                    for (int i = 0; i < count; ++i)
                    {
                        // Si c'est un frameworkelement
                        DependencyObject child = VisualTreeHelper.GetChild(current, i);
                        // Children that are not FrameworkElement are skipped along with their
                        // whole subtree.
                        if (child is FrameworkElement)
                        {
                            // te l'ajouter dans l'arbre de parcours
                            tree.Push((FrameworkElement)child);
                        }
                    }
                }
            }
            catch
            {
            }


            return null;
        }

        private void phoneBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Si on remonte sur la plage de texte et qu'elle est vide 
            if (e != null && e.Key == Key.Back)
            {
                try
                {
                    // Only the last receiver's field is tested, not the field that raised the key
                    // event.
                    if (receiverListView.Items.Count > 0)
                    {
                        ListViewItem lastItem = (ListViewItem)receiverListView.ItemContainerGenerator.ContainerFromIndex(receiverListView.Items.Count - 1);
                        TextBox phoneBox = (FindByName("phoneBox", lastItem)) as TextBox;
                        // Backspace removes the last receiver only when that field is empty; the
                        // event is not marked handled, so the key still reaches the text box.
                        if (phoneBox.Text.Equals(""))
                        {
                            // Alors supprimer le dernier destinataire
                            SendSmsViewModel model = (SendSmsViewModel)this.DataContext;
                            model?.DeleteLastReceiver();
                        }
                    }


                }
                catch
                {
                }

            }

        }

        private void phoneBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reparsionner la plage e texte pour la repasser en badge
            try
            {
                SendSmsViewModel model = (SendSmsViewModel)this.DataContext;
                Popup popup = (FindByName("popup", this)) as Popup;

                // While the open popup is under the mouse, the typed number is not turned into a
                // receiver on focus loss.
                if (popup.IsOpen && popup.IsMouseOver)
                {

                }
                else
                {
                    // The receiver item bound to the text box that lost focus is passed to the
                    // command to be parsed.
                    model?.ParseNewReceiverOnLostFocusCommand?.Execute((e.Source as TextBox).DataContext);
                }

            }
            catch(Exception ex)
            {
                SmsLogManager.Log.Error("Echec du calcul du champ de saisie d'un contact lors de la perte de focus", ex);
            }
        }
    }
}
