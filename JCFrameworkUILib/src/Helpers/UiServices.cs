using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace JCFrameworkUILib.Helpers
{
    /// <summary>
    /// Shows the wait cursor while the UI thread is busy; it is taken off as soon as the
    /// dispatcher becomes idle again.
    /// </summary>
    public static class UiServices
    {
        private static bool _isBusy;

        public static void SetBusyState()
        {
            SetBusyState(true);
        }

        private static void SetBusyState(bool busy)
        {
            if (busy == _isBusy)
                return;
            _isBusy = busy;
            Mouse.OverrideCursor = busy ? Cursors.Wait : null;

            if (_isBusy)
            {
                new DispatcherTimer(TimeSpan.Zero, DispatcherPriority.ApplicationIdle, DispatcherTimer_Tick, Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher);
            }
        }

        private static void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            var dispatcherTimer = sender as DispatcherTimer;
            if (dispatcherTimer != null)
            {
                SetBusyState(false);
                dispatcherTimer.Stop();
            }
        }
    }
}
