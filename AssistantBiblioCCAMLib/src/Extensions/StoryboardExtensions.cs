/*
 * Wraps a storyboard run in a Task that finishes when the storyboard raises Completed, or faults
 * at once with ArgumentNullException when given null.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Animation;

namespace AssistantBiblioCCAMLib.Extensions
{
    public static class StoryboardExtensions
    {
        /// <summary>
        /// rebind Storyboard.Begin() method as TaskAsync extention
        /// </summary>
        /// <param name="storyboard"></param>
        /// <returns></returns>
        public static Task BeginAsync(this Storyboard storyboard)
        {
            var tcs = new TaskCompletionSource<bool>();

            if (storyboard == null)
            {
                tcs.SetException(new ArgumentNullException());
            }
            else
            {
                EventHandler onComplete = null;

                onComplete = (s, e) =>
                {
                    // Detaching first stops a later run of this storyboard from calling SetResult
                    // again on the finished source, which would throw.
                    storyboard.Completed -= onComplete;
                    tcs.SetResult(true);
                };

                // Subscribing before Begin keeps an early completion from being missed.
                storyboard.Completed += onComplete;
                storyboard.Begin();
            }

            return tcs.Task;
        }
    }
}
