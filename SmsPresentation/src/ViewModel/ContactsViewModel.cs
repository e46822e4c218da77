using System.Collections.Generic;
using System.Data;
using System.Linq;
using OblaDor.Sms.XClient.Service;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// The contacts page: the groups the current sender can see and the contacts of the chosen
    /// group, filtered by the search text (ContactsManager does the reading).
    /// </summary>
    public class ContactsViewModel : Notifier
    {
        private int _idSender = -1;
        private List<EContactGroup> _groups = new List<EContactGroup>();
        private EContactGroup _selectedGroup;
        private string _filter = "";
        private DataView _contacts;

        public ContactsViewModel()
        {
            Mailer.OnSenderChanged += (object o, OnSenderContextChangedEventArgs e) =>
            {
                if (e != null && e.Sender != null)
                {
                    _idSender = e.Sender.IdCyvelix;
                    Refresh();
                }
            };
        }

        public List<EContactGroup> Groups { get => _groups; private set { _groups = value; Notify("Groups"); } }

        public EContactGroup SelectedGroup
        {
            get => _selectedGroup;
            set { _selectedGroup = value; Notify("SelectedGroup"); ReadContacts(); }
        }

        public string Filter
        {
            get => _filter;
            set { _filter = value ?? ""; Notify("Filter"); ReadContacts(); }
        }

        public DataView Contacts { get => _contacts; private set { _contacts = value; Notify("Contacts"); } }

        /// <summary>
        /// Reads the groups of the current sender again and shows the contacts of the first one.
        /// </summary>
        public void Refresh()
        {
            ContactsManager.Refresh();
            Groups = ContactsManager.GetAvailableGroups(_idSender).ToList();
            if (Groups.Count > 0)
                SelectedGroup = Groups[0];
        }

        private void ReadContacts()
        {
            if (Groups.Contains(SelectedGroup))
                Contacts = ContactsManager.GetContacts(SelectedGroup, Filter);
        }
    }
}
