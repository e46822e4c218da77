/*
 * Wraps Telerik color-editing parts in a templated control and raises one notification when either
 * part reports a color change. The template supplies the parts by name. OnApplyTemplate finds them
 * and hooks both to a single handler, which forwards the change through OnSelectionChanged only
 * while CanRememberColor is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace AssistantBiblioCCAMLib.Controls
{
    public class CompleteTelerikColorPicker : Control
    {
        public static readonly DependencyProperty mySelectedColorProperty = DependencyProperty.Register(
            "mySelectedColor",
            typeof(Color),
            typeof(CompleteTelerikColorPicker),
            new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to true. When false, color changes from the template parts are swallowed and
        /// OnSelectionChanged is not raised.
        /// </summary>
        public static readonly DependencyProperty CanRememberColorProperty = DependencyProperty.Register(
            "CanRememberColor",
            typeof(bool),
            typeof(CompleteTelerikColorPicker),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        static CompleteTelerikColorPicker()
        {
            // Points the default style key at this type, so the theme style for
            // CompleteTelerikColorPicker supplies the template that holds the PART_ names.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CompleteTelerikColorPicker), new FrameworkPropertyMetadata(typeof(CompleteTelerikColorPicker)));
        }

        /// <summary>
        /// The event handler for SelectionChanged event.
        /// </summary>
        public event EventHandler OnSelectionChanged;

        public override void OnApplyTemplate()
        {
            RadColorSelector radColorSelector = (RadColorSelector)this.Template.FindName("PART_RadColorSelector", this);

            RadColorEditor radColorEditor = (RadColorEditor)this.Template.FindName("PART_RadColorEditor", this);

            // FindName returns null for a part the template lacks, so each part is hooked only
            // when present, and a template may omit either one.
            if (radColorSelector != null)
            {
                radColorSelector.SelectedColorChanged += this.SelectedColorChanges;
            }

            if (radColorEditor != null)
            {
                radColorEditor.SelectedColorChanged += this.SelectedColorChanges;
            }

            base.OnApplyTemplate();
        }

        public Color mySelectedColor
        {
            get { return (Color)this.GetValue( mySelectedColorProperty); }
            set { this.SetValue(mySelectedColorProperty, value); }
        }

        public bool CanRememberColor
        {
            get { return (bool)this.GetValue(CanRememberColorProperty); }
            set { this.SetValue(CanRememberColorProperty, value); }
        }

        /// <summary>
        /// SeletedColorChanged event handler.
        /// </summary>
        /// <param name="sender">The container control.</param>
        /// <param name="e">Event arguments.</param>
        private void SelectedColorChanges(object sender, EventArgs e)
        {

            if(CanRememberColor)
            {
                // The event carries empty EventArgs with this control as sender rather than the
                // inner Telerik part, so listeners get no color from the arguments.
                this.OnSelectionChanged?.Invoke(this, new EventArgs());
            }
            
        }
    }
}
