using System.Collections.Generic;
using OblaDor.Sms.Presentation;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Domain.Entities
{
    /// <summary>
    /// The header's menu entries.
    /// </summary>
    public enum HeaderRoute
    {
        Reminders,
        Recalls,
        Models,
        Account
    }

    /// <summary>
    /// An entry of the header's menu: its title, the route it leads to and whether it is selected.
    /// Selecting it (a click in the header) goes to its page.
    /// </summary>
    public class NavItem : Notifier
    {
        private bool _isSelected;

        /// <summary>
        /// Set while the header follows a page change made elsewhere: the entry it selects then
        /// navigates nowhere.
        /// </summary>
        internal static bool Following;

        public string Title { get; set; }
        public HeaderRoute Route { get; set; }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                Notify("IsSelected");
                if (value && !Following)
                    RouteManager.ToPage(ToPage(Route));
            }
        }

        private static Page ToPage(HeaderRoute route)
        {
            switch (route)
            {
                case HeaderRoute.Recalls: return Page.Recalls;
                case HeaderRoute.Models: return Page.Models;
                case HeaderRoute.Account: return Page.Account;
                default: return Page.Reminder;
            }
        }
    }

    /// <summary>
    /// The header's list of entries, as its XAML declares them.
    /// </summary>
    public class NavItems : List<NavItem>
    {
    }
}
