// Stand-in for Telerik UI for WPF: transition control (a content control that reports when a new
// content is in place), busy indicator, and the visual tree search ChildrenOfType.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.TransitionControl;

namespace Telerik.Windows.Controls
{
    public class RadTransitionControl : ContentControl
    {
        public event EventHandler<TransitionStatusChangedEventArgs> TransitionStatusChanged;

        /// <summary>
        /// The new content is shown at once, so the transition is Ready as soon as it is set.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            TransitionStatusChanged?.Invoke(this, new TransitionStatusChangedEventArgs(TransitionStatus.Started));
            TransitionStatusChanged?.Invoke(this, new TransitionStatusChangedEventArgs(TransitionStatus.Ready));
        }
    }

    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false, (d, e) => ((RadBusyIndicator)d).IsEnabled = !(bool)e.NewValue));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register(
            "BusyContent", typeof(object), typeof(RadBusyIndicator), new PropertyMetadata(null));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }
    }

    public static class ChildrenOfTypeExtensions
    {
        /// <summary>
        /// Every descendant of type T in the visual tree, depth first.
        /// </summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T)
                    yield return (T)child;
                foreach (T descendant in child.ChildrenOfType<T>())
                    yield return descendant;
            }
        }
    }
}

namespace Telerik.Windows.Controls.TransitionControl
{
    public enum TransitionStatus
    {
        Started,
        Ready
    }

    public class TransitionStatusChangedEventArgs : EventArgs
    {
        public TransitionStatusChangedEventArgs(TransitionStatus status)
        {
            Status = status;
        }

        public TransitionStatus Status { get; private set; }
    }
}
