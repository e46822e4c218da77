/*
 * Holds one arbitrary value in the Data dependency property of a Freezable, which WPF can give an
 * inherited DataContext when the proxy is declared as a resource.
 */
using System.Windows;
using DependencyObject = System.Windows.DependencyObject;

namespace LordaLin.UserControls
{
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override so WPF can create fresh instances when it clones the
        /// object.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new BindingProxy();
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }
    }
}
