/*
 * Code-behind for a footer user control that turns a left click on an already selected list item
 * into a flag on that item's ClickableItem, logging any failure.
 */
using OblaDor.Sms.Framework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Provides interaction logic for UCFFooter.xaml
    /// </summary>
    public partial class UCFFooter : UserControl
    {
        public UCFFooter()
        {
            InitializeComponent();
        }

        public void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListViewItem item = sender as ListViewItem;

                // The preview event runs before the click changes the selection, so a first click
                // only selects the item and a click on the selected item sets IsClicked; a Content
                // that is not a ClickableItem ends in the catch.
                if (item != null && item.IsSelected)
                {
                    (item.Content as ClickableItem).IsClicked = true;
                }
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error("Le clic sur un élément header a déclanché une erreur non gérée", ex);
            }
        }
    }
}
