/*
 * Shows a prompt for a contact key raised through the static Mailer.OnSolveContactConflicts event
 * and sends the user's choice back to whoever raised it. Each event rebuilds the candidate list as
 * fresh Contact wrappers, picks a message from the match count and keeps the event's response
 * handler. SolveCommand returns the selected contact with Success true, while CancelCommand
 * returns Success false. Both then close the window passed as the command parameter. Solve stays
 * disabled until SelectedItem is set, either when a wrapper reports it was selected or
 * automatically when exactly one match arrives.
 */
using PeltaTro;
using OblaDor.Sms.XClient.Service;
using System.Collections.Generic;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class ContactConflictViewModel:Notifier
    {
        public ContactConflictViewModel()
        {
            SolveCommand = new RelayCommand(s=>this.Solve(s),CanSolve);
            CancelCommand= new RelayCommand(s => this.Cancel(s));

            // The handler stays attached for the life of this instance. Events with a null
            // argument or a blank ContactKey are ignored entirely.
            Mailer.OnSolveContactConflicts += (o, e) =>
            {
                if(e !=null && !string.IsNullOrWhiteSpace(e.ContactKey))
                {
                    List<Contact> newContacts = new List<Contact>();
                    if(e.All !=null)
                    {
                        ContactConflictName = e.ContactKey;
                        // Clearing the selection before the new list is built keeps Solve disabled
                        // until a candidate from this event is chosen.
                        this.SelectedItem = null;
                        e.All.ForEach(c =>
                        {
                            Contact con = new Contact(c.Receiver) { IsSelected = false };
                            // Only a change to selected updates SelectedItem, so deselecting a
                            // wrapper leaves the previous choice in place.
                            con.ContactSelectionChanged += (origin, cont) =>
                            {
                                if(cont.IsSelected)
                                {
                                    SelectedItem = cont;
                                }
                            };
                            newContacts.Add(con);
                        });
                        OverlappingContacts = newContacts;
                        if(e.All.Count>1)
                        {
                            ConflictDescriptionMessage = "Plusieurs contacts ont été trouvés";
                        }
                        else if (e.All.Count == 0)
                        {
                            ConflictDescriptionMessage = "Aucun contact n'a été trouvé";
                        }
                        else
                        {
                            ConflictDescriptionMessage = "Ce contact a été trouvé";
                            // With a single match, the event's own contact is selected rather than
                            // its wrapper, so Solve is enabled without any user action.
                            this.SelectedItem = e.All[0];
                        }

                        // This handler stays in use until a later event with a non-null list
                        // replaces it. Solve and Cancel both answer through it.
                        lastResponseHandler = e.ResponseHandler; 
                        return;
                    }
                    // With a null list, only the candidate list and the message change. The name,
                    // the selection and the stored handler from the previous event remain.
                    OverlappingContacts = newContacts;
                    ConflictDescriptionMessage = "Aucun contact n'a été trouvé";
                }

            };
        }

        DelegateOnSolveContactConflictsResponseHandler lastResponseHandler;
        private Contact _selectedItem;

        public string ContactConflictName
        {
            get { return _contactConflictName; }
            set {
                _contactConflictName = value;
                Notify("ContactConflictName");
            }
        }
        public string ConflictDescriptionMessage
        {
            get { return _conflictDescriptionMessage; }
            set
            {
                _conflictDescriptionMessage = value;
                Notify("ConflictDescriptionMessage");
            }
        }

        public List<Contact> OverlappingContacts
        {
            get { return _overlappingContacts; }
            // The setters raise CanExecuteChanged so that bound controls query CanSolve again
            // after the list or the selection changes.
            set {
                _overlappingContacts = value;
                Notify("OverlappingContacts");
                (SolveCommand as RelayCommand).RaiseCanExecuteChanged();
            }
        }
        public Contact SelectedItem
        {
            get { return _selectedItem; }
            set {
                _selectedItem = value;
                Notify("SelectedItem");
                (SolveCommand as RelayCommand).RaiseCanExecuteChanged();
            }
        }

        public ICommand SolveCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }


        private void Solve(object containerView)
        {
            if(lastResponseHandler!=null)
                lastResponseHandler(this, new OnSolveContactConflictsResponseEventArgs() { Contact = SelectedItem, Success = true });
            TryCloseContainer(containerView);
        }

        private bool CanSolve(object param)
        {
            return this.SelectedItem != null;
        }

        private void Cancel(object containerView)
        {
            if (lastResponseHandler != null)
                lastResponseHandler(this, new OnSolveContactConflictsResponseEventArgs() { Success = false });
            TryCloseContainer(containerView);
        }

        /// <summary>
        /// The view closes only when the command parameter is a Window. Any other parameter,
        /// including null, leaves it open.
        /// </summary>
        private void TryCloseContainer(object containerView)
        {
            if (containerView is System.Windows.Window)
                (containerView as System.Windows.Window).Close();

        }

        private string _contactConflictName = "";
        private string _conflictDescriptionMessage = "";
        private List<Contact> _overlappingContacts = new List<Contact>();
    }
}
