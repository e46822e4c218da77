/*
 * Holds the state of a drag-and-drop operation in a view model that bindings can observe: the
 * dragged item, the item under the pointer, the drop position and a drop index. The notifying
 * setters compare with the stored value and raise PropertyChanged only on a real change.
 */
using Telerik.Windows.Controls;

namespace ShortNoticeList.Uc
{
    public class DropIndicationDetails : ViewModelBase
    {
        private object currentDraggedItem;
        private DropPosition currentDropPosition;
        private object currentDraggedOverItem;

        public object CurrentDraggedOverItem
        {
            get
            {
                return this.currentDraggedOverItem;
            }
            set
            {
                // Object values are compared by reference, so an equal but distinct object still
                // counts as a change and notifies.
                if (this.currentDraggedOverItem != value)
                {
                    this.currentDraggedOverItem = value;
                    this.OnPropertyChanged("CurrentDraggedOverItem");
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, DropIndex raises no change notification, so a binding does
        /// not see it change.
        /// </summary>
        public int DropIndex
        {
            get;
            set;
        }

        public DropPosition CurrentDropPosition
        {
            get
            {
                return this.currentDropPosition;
            }
            set
            {
                if (this.currentDropPosition != value)
                {
                    this.currentDropPosition = value;
                    this.OnPropertyChanged("CurrentDropPosition");
                }
            }
        }

        public object CurrentDraggedItem
        {
            get
            {
                return this.currentDraggedItem;
            }
            set
            {
                if (this.currentDraggedItem != value)
                {
                    this.currentDraggedItem = value;
                    this.OnPropertyChanged("CurrentDraggedItem");
                }
            }
        }
    }
}
