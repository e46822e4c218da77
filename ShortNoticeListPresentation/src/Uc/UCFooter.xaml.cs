/*
 * Footer control whose list items, when pressed while already selected, mark their bound item as
 * clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using ShortNoticeList.ViewModel;




namespace ShortNoticeList.Uc {
    public partial class UCFooter : UserControl {
        public UCFooter() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs on the press, before the list changes selection, so only an item selected by an
        /// earlier press sets the flag.
        /// </summary>
        public void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try{
                // Get the selected item
                ListViewItem item = (sender as ListViewItem);
                if (item != null && item.IsSelected) {
                    (item.Content as ClickableItem).IsClicked = true;
                }
            }catch (Exception ex) {
                // Failures go only to debug output; the click is otherwise ignored.
                System.Diagnostics.Debug.Print("Exception: " + ex.Message);
	        }
          
        }

    }
}
