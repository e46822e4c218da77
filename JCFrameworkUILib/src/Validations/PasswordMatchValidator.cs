using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JCFrameworkUILib.Validations
{
    /// <summary>
    /// Placed beside two PasswordBoxes in the same panel, it checks that the first (password) is
    /// filled and that the second (confirmation) repeats it, shows why when it doesn't, and
    /// exposes the answer in IsValid.
    /// </summary>
    public class PasswordMatchValidator : ContentControl
    {
        private PasswordBox _password;
        private PasswordBox _confirmation;
        private readonly TextBlock _message = new TextBlock { Foreground = Brushes.Red, TextWrapping = TextWrapping.Wrap };

        public bool IsValid { get; private set; }

        public PasswordMatchValidator()
        {
            Content = _message;
            Loaded += (s, e) => Attach();
        }

        private void Attach()
        {
            var panel = Parent as Panel;
            if (panel == null || _password != null)
                return;
            var boxes = panel.Children.OfType<PasswordBox>().ToList();
            if (boxes.Count < 2)
                return;
            _password = boxes[0];
            _confirmation = boxes[1];
            _password.PasswordChanged += (s, e) => Check();
            _confirmation.PasswordChanged += (s, e) => Check();
            Check();
        }

        private void Check()
        {
            string message = string.Empty;
            if (string.IsNullOrEmpty(_password.Password))
                message = "Le mot de passe est obligatoire.";
            else if (_password.Password != _confirmation.Password)
                message = "Les mots de passe ne correspondent pas.";
            IsValid = message.Length == 0;
            _message.Text = (_password.Password.Length == 0 && _confirmation.Password.Length == 0) ? string.Empty : message;
        }
    }
}
