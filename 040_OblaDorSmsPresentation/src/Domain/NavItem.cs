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
    /// </summary>
    public class NavItem : Notifier
    {
        private bool _isSelected;

        public string Title { get; set; }
        public HeaderRoute Route { get; set; }
        public bool IsSelected { get => _isSelected; set { _isSelected = value; Notify("IsSelected"); } }
    }
}
