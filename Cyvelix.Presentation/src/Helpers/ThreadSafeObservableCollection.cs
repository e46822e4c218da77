/*
 * Writes go through the five overridden change methods, each under one private lock. Every
 * notification is routed to the synchronization context captured at construction. The base change
 * methods raise their notifications from inside, so those notifications are sent while the lock is
 * still held.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Cyvelix.Presentation.Helpers
{
    /// <summary>
    /// Observable collection that may be changed from any thread: changes are made under a lock and
    /// the change notifications are raised on the thread (synchronization context) that created the
    /// collection, where the bound views live.
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _sync = new object();
        /// <summary>
        /// Captured once from the constructing thread. It is null on a thread without a context,
        /// and then notifications are raised inline on whichever thread changed the collection.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public ThreadSafeObservableCollection()
        {
        }

        public ThreadSafeObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        protected override void InsertItem(int index, T item)
        {
            lock (_sync) base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            lock (_sync) base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            lock (_sync) base.SetItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            lock (_sync) base.MoveItem(oldIndex, newIndex);
        }

        protected override void ClearItems()
        {
            lock (_sync) base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Send is synchronous: the changing thread waits, still holding the lock, until the
            // handlers on the context's thread have run.
            if (_context == null || _context == SynchronizationContext.Current)
                base.OnCollectionChanged(e);
            else
                _context.Send(_ => base.OnCollectionChanged(e), null);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_context == null || _context == SynchronizationContext.Current)
                base.OnPropertyChanged(e);
            else
                _context.Send(_ => base.OnPropertyChanged(e), null);
        }
    }
}
