/*
 * Login editor control with a LoginAccount dependency property whose every new value passes
 * through a static check before it is stored.
 */
using System.Windows;
using System.Windows.Controls;
using AgendaLib.Models;

namespace AgendaLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucLoginEditor.xaml
    /// </summary>
    public partial class ucLoginEditor : UserControl
    {
        public ucLoginEditor()
        {
            InitializeComponent();
        }
        public string LoginAccount
        {
            get { return (string)GetValue(LoginAccountProperty); }
            set { SetValue(LoginAccountProperty, value); }
        }

        public static readonly DependencyProperty LoginAccountProperty =
            DependencyProperty.Register("LoginAccount", typeof(string),
              typeof(ucLoginEditor), new PropertyMetadata(null), validateValue);

        /// <summary>
        /// Accepts null (the default) and any string containing "@": "a@b" passes, "ab" fails. A
        /// rejected value makes SetValue throw ArgumentException instead of storing it.
        /// </summary>
        private static bool validateValue(object value)
        {
            if (value == null)
                return true;
            return ((string)value).IndexOf("@") >= 0;
        }
    }
}
