/*
 * Keeps the header navigation list in step with page changes announced through the MVVM Light
 * messenger, turning each page into a header route and selecting the item with that route. A click
 * on an already-selected list entry also forces that item's own selection flag, since the list
 * does not pass such clicks on.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.Domain.Entities;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Logique d'interaction pour UCFHeader.xaml
    /// </summary>
    public partial class UCFHeader : UserControl
    {
        public UCFHeader()
        {
            this.InitializeComponent();
            Messenger.Default.Register<OnGotoMainPage>(this, x =>
            {
                List<NavItem> navItems = this._headerNavigationView.ItemsSource as List<NavItem>;
                if (navItems != null)
                {
                    // The static flag stays raised only while the index is set from code and is
                    // lowered in finally, even if the lookup throws.
                    NavItem.Following = true;
                    // FindIndex returns -1 when no item has the route, which clears the selection.
                    try { this._headerNavigationView.SelectedIndex = navItems.FindIndex(item => item.Route == ToRoute(x.Page)); }
                    finally { NavItem.Following = false; }
                }
            });
        }

        private HeaderRoute ToRoute(Page p)
        {
            // Reminder, History and any page not listed fall through to Reminders.
            switch (p)
            {
                case Page.Recalls: return HeaderRoute.Recalls;
                case Page.Reminder:
                case Page.History:
                default: return HeaderRoute.Reminders;
                case Page.Models: return HeaderRoute.Models;
                case Page.Account: return HeaderRoute.Account;
            }
        }
        public void HandleMouseEnter(object sender, EventArgs e)
        {
        }
        
        // Arg : pour pallier au problème d'handledevent du listviewitem
        public void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // <--- Forcer la sélection de l'élément quand un événement directement capté sur l'élément dans la liste ---> //
                ListViewItem item = sender as ListViewItem;
                if (item != null && item.IsSelected)
                {
                    (item.Content as NavItem).IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error("Le clic sur un élément header a déclanché une erreur non gérée", ex);
            }
        }
    }
}
