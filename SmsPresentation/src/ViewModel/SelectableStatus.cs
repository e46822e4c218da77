/*
 * Bindable status filter entry. It is selected by default, takes its display title from the
 * status, and its text falls back to the literal "Text" while unset.
 */
using PeltaTro.Sms;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class SelectableStatus : Notifier
    {
        bool _isSelected = true;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                Notify("IsSelected");
            }
        }

        EMessageStatus _status;

        public EMessageStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                Notify("Status");
            }
        }
        string _title;

        public string Title
        {
            get 
            {
                // The title is computed from Status on first read and then cached, so changing
                // Status later does not change it. Filling it here raises no notification.
                if (_title == null)
                    _title = MessageStatus.ToString(Status); 
                return _title; 
            }
            set
            {
                _title = value;
                Notify("Title");
            }
        }

        string _text;

        public string Text
        {
            get { return _text == null ? "Text" : _text; }
            set
            {
                _text = value;
                Notify("Text");
            }
        }
    }
}
