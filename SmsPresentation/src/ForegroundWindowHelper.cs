/*
 * Shows a waiting window while an action runs on a background thread, animating its status text
 * until the thread ends. Show starts the worker and a UI timer, then blocks in ShowDialog. Each
 * timer tick appends cycling dots to the latest status; once the worker is no longer alive, the
 * tick stops the timer and hides the window, which returns ShowDialog and raises
 * OnProcessFinished. UpdateText and the tick share the status object under a lock. AttachedScreen
 * must be set or Show does nothing; without RunAction the window is only shown topmost and
 * non-modal.
 */
using Cyvelix.Presentation.Interface;
using Cyvelix.Presentation.Interface.Command;
using CommonServiceLocator;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.ViewModel;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace OblaDor.Sms.Presentation
{
    public class ForegroundWindowHelper
    {

        /// <summary>
        /// The most recent worker. The tick hides the window only once this is set and has
        /// finished.
        /// </summary>
        static Thread _runningThread = null;
        static DispatcherTimer progression = null;
        /// <summary>
        /// Cycles from 0 to 15; divided by 4 it gives the number of dots shown.
        /// </summary>
        static int progressionIndex = 0;
        private static readonly object locker = new object();

        static ProgressionInfo _info = new ProgressionInfo();

        public static Window AttachedScreen { get; set; }

        public static Action RunAction { get; set; }

        public static event DelegateOnBackgroundProcessFinishedHandler OnProcessFinished;

        private static void UpdateHandler(object sender, EventArgs e)
        {
            ProgressionInfo info = null;

            // Only the reference is taken under the lock, which UpdateText also holds while
            // writing the text.
            lock (locker)
            {
                info = _info;
            }

            // At 250 ms per tick, each dot count lasts four ticks, one second. For example, index
            // 9 gives 9 / 4 = 2, so the text ends with ". . ".
            progressionIndex = (progressionIndex + 1) % (4 * 4);

            UpdateTextProgression(info.MsgStatus + " " + string.Concat(Enumerable.Repeat(". ", progressionIndex / 4)));

            //attend la fin du thread principal / encapsulé
            if (_runningThread != null && !_runningThread.IsAlive)
            {
                progression.Stop();

                AttachedScreen.Hide();
            }

        }

        public static void Show()
        {
            if (progression == null)
            {
                // Send priority puts the ticks ahead of other queued dispatcher work. The timer is
                // created once and reused; a later Show only stops it before starting it again.
                progression = new DispatcherTimer(DispatcherPriority.Send);
                progression.Interval = TimeSpan.FromMilliseconds(250);
                progression.Tick += UpdateHandler;
            }
            else
            {
                progression.Stop();
            }

            if (AttachedScreen != null)
            {
                if (RunAction != null)
                {
                    _runningThread = new Thread(() =>
                    {
                        try
                        {
                            RunAction();
                        }
                        catch (Exception ext)
                        {
                            // En arrière plan pas d'affichage possible
                            // on log l'erreur
                            SmsLogManager.Log.Error("Une action d'arrière plan a échoué", ext, false);
                        }
                    });

                    _runningThread.IsBackground = true;
                    _runningThread.Start();

                    progression.Start();

                    // Calling the handler directly shows the status text at once instead of after
                    // the first 250 ms. If the worker has already finished, it also stops the
                    // timer here.
                    UpdateHandler("ForegroundHelper", null);

                    // If the thread has already ended, the timer runs again so that a tick hides the
                    // window once the dialog is open.
                    if (!progression.IsEnabled)
                    {
                        progression.Start();
                    }

                    // Blocks until a tick hides the window after the worker ends, so
                    // OnProcessFinished is raised only after that.
                    AttachedScreen.ShowDialog();

                    if (OnProcessFinished != null)
                    {
                        OnProcessFinished();
                    }
                }
                else
                {
                    // Without an action there is no worker and the timer is not started, so
                    // nothing here hides the window.
                    AttachedScreen.Topmost = true;
                    AttachedScreen.Show();
                }
            }

        }


        public static void UpdateText(String progressionText)
        {
            lock (locker)
            {
                _info.MsgStatus = progressionText;
            }
        }

        private static void UpdateTextProgression(string txt)
        {
            // Text reaches the window only when its DataContext implements
            // IWaitingScreenViewModel; otherwise it is dropped.
            if (AttachedScreen.DataContext is IWaitingScreenViewModel)
            {
                (AttachedScreen.DataContext as IWaitingScreenViewModel).ProgressionText = txt;
            }
        }

    }
}
