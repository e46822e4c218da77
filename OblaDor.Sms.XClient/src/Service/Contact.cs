/*
 * Wraps a PeltaTro.Sms.Receiver with a selection flag; changing IsSelected to a different value
 * raises ContactSelectionChanged with the contact as both sender and argument, while setting the
 * same value again raises nothing.
 */
namespace OblaDor.Sms.XClient.Service
{
    public class Contact
    {
        public Contact(PeltaTro.Sms.Receiver source)
        {
            Receiver = source;
        }

        public PeltaTro.Sms.Receiver Receiver { get; private set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    if (ContactSelectionChanged != null)
                        ContactSelectionChanged(this, this);
                }
            }
        }

        public event DelegateOnContactSelectionChangedHandler ContactSelectionChanged;
    }

} //end of root namespace
