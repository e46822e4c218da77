// Stand-in for Telerik UI for WPF: its view model base (property change by name), the position of
// a drop against the item under it, and the arguments of a selection change.
using System;
using System.Collections;
using System.ComponentModel;

namespace Telerik.Windows.Controls
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public enum DropPosition
    {
        Before,
        Inside,
        After
    }

    public class SelectionChangeEventArgs : EventArgs
    {
        public SelectionChangeEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList RemovedItems { get; private set; }

        public IList AddedItems { get; private set; }
    }
}
