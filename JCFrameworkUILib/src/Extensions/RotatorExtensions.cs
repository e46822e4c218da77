/*
 * Drives a ContentControl as a slideshow through attached properties. Setting ItemsSource shows
 * the first item and starts a DispatcherTimer, whose every tick moves to the next item and wraps
 * to the first after the last. The current index and the timer are stored on the control itself in
 * private attached properties, so each control rotates on its own.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace JCFrameworkUILib.Extensions
{
    /// <summary>
    /// Turns a content control (a transition control) into a slide rotator: the attached
    /// ItemsSource gives the slides, shown one after the other every Interval seconds.
    /// </summary>
    public static class RotatorExtensions
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.RegisterAttached(
            "ItemsSource", typeof(IList), typeof(RotatorExtensions), new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Interval is read only when ResetTimer runs, so a new value applies from the next reset.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.RegisterAttached(
            "Interval", typeof(double), typeof(RotatorExtensions), new PropertyMetadata(5.0));

        /// <summary>
        /// Stays at -1 until a slide is shown; only SetCurrentSelectedIndex writes it.
        /// </summary>
        private static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.RegisterAttached(
            "SelectedIndex", typeof(int), typeof(RotatorExtensions), new PropertyMetadata(-1));

        private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
            "Timer", typeof(DispatcherTimer), typeof(RotatorExtensions), new PropertyMetadata(null));

        public static IList GetItemsSource(DependencyObject obj) { return (IList)obj.GetValue(ItemsSourceProperty); }
        public static void SetItemsSource(DependencyObject obj, IList value) { obj.SetValue(ItemsSourceProperty, value); }
        public static double GetInterval(DependencyObject obj) { return (double)obj.GetValue(IntervalProperty); }
        public static void SetInterval(DependencyObject obj, double value) { obj.SetValue(IntervalProperty, value); }

        /// <summary>
        /// Shows the slide at index (from 0); an index outside the slides is ignored.
        /// </summary>
        public static void SetCurrentSelectedIndex(this ContentControl rotator, int index)
        {
            IList items = GetItemsSource(rotator);
            // An index outside the items, or a null or empty list, leaves Content and the stored
            // index as they were, so the last slide shown stays on screen.
            if (items == null || index < 0 || index >= items.Count)
                return;
            rotator.SetValue(SelectedIndexProperty, index);
            rotator.Content = items[index];
        }

        /// <summary>
        /// Starts the interval again from now, so the slide just chosen stays a full interval.
        /// </summary>
        public static void ResetTimer(this ContentControl rotator)
        {
            var timer = (DispatcherTimer)rotator.GetValue(TimerProperty);
            // The timer is created once per control and stored in TimerProperty, so its Tick
            // handler is attached only once however often the timer is reset.
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Tick += (s, e) =>
                {
                    IList items = GetItemsSource(rotator);
                    // The items are read again at each tick, so a replaced list is picked up. With
                    // 3 slides at index 2 the next index is (2 + 1) % 3 = 0; from the starting -1
                    // it is 0.
                    if (items != null && items.Count > 0)
                        rotator.SetCurrentSelectedIndex(((int)rotator.GetValue(SelectedIndexProperty) + 1) % items.Count);
                };
                rotator.SetValue(TimerProperty, timer);
            }
            timer.Stop();
            timer.Interval = TimeSpan.FromSeconds(GetInterval(rotator));
            timer.Start();
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rotator = d as ContentControl;
            if (rotator == null)
                return;
            // Runs on every ItemsSource change. A null list changes no slide, but the timer still
            // restarts.
            rotator.SetCurrentSelectedIndex(0);
            rotator.ResetTimer();
        }
    }
}
