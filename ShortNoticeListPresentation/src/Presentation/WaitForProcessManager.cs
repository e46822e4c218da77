/*
 * Blocks the calling thread until the wrapped task is RanToCompletion, Faulted or Canceled,
 * polling every 200 ms, then returns its Result. A modal WaitWindow opens if the wait runs long; a
 * Status change handler closes it when the task ends, letting ShowDialog return.
 */
using Cyvelix.Presentation.Helpers;
using ShortNoticeList.View;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ShortNoticeList.Presentation
{
    public class WaitForProcessManager<TResult>
    {
        public NotifyTaskCompletion<TResult> Process { get; private set; }

        public WaitForProcessManager(NotifyTaskCompletion<TResult> process)
        {
            this.Process = process;
        }

        public TResult Wait(int timeBeforeShowWaitWindow_sec = 3)
        {
            bool finished = false;
            bool windowOpenRequested = false;            

            Process.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
            {
                if (e.PropertyName == "Status")
                {
                    if (Process.Status == TaskStatus.RanToCompletion ||
                        Process.Status == TaskStatus.Faulted || 
                        Process.Status == TaskStatus.Canceled)
                    {
                        finished = true;

                        if (windowOpenRequested && window != null)
                        {
                            // Waits until ShowDialog has made the window visible, as the status
                            // change can arrive just after the window was created.
                            while (window.Visibility != System.Windows.Visibility.Visible)
                                Thread.Sleep(100);
                            window.Close();
                        }
                      
                    }
                }
            };
            // Checked after subscribing, because a task that had already finished would never
            // raise a Status change and the loop would not end.
            finished = Process.Status == TaskStatus.RanToCompletion || Process.Status == TaskStatus.Faulted || Process.Status == TaskStatus.Canceled;
            int counter = 0;
            while (!finished)
            {
                // There are five 200 ms ticks per second, so the default of 3 opens the window at
                // counter 15, about three seconds in. The counter then moves past that value, so
                // the window opens at most once.
                if (counter == timeBeforeShowWaitWindow_sec * 5 && finished == false)
                {
                    windowOpenRequested = true;
                    window = new WaitWindow();
                    window.ShowDialog();                    
                }
                Thread.Sleep(200);
                counter++;
            }
            return Process.Result;
        }

        WaitWindow window;

      
    }
}
