/*
 * Holds a shared WPF dispatcher, taken at type load from the first thread that touches the class
 * if it already has one, else null. HasNoAccess tells callers whether they must marshal to it.
 */
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CybeNo
{
    public static class DispatcherService
    {
        public static Dispatcher Dispatcher { get; private set; } = Dispatcher.FromThread(Thread.CurrentThread);
        public static bool HasNoAccess
        {
            get
            {
                if (Dispatcher == null) return false;
                return Dispatcher.Thread != Thread.CurrentThread || !Dispatcher.CheckAccess();
            }
        }

        /// <summary>
        /// Creating any WPF element gives the calling thread a dispatcher, which replaces the
        /// stored one.
        /// </summary>
        public static void Init()
        {
            Label lbl = new Label();
            Dispatcher = lbl.Dispatcher;
        }
    }
}
