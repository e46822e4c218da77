using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JCFrameworkUILib.Validations
{
    /// <summary>
    /// Base of the edit controls whose bindings validate: HasErrors tells whether any element
    /// inside currently holds a validation error.
    /// </summary>
    public class ValidationUserControl : UserControl
    {
        /// <summary>
        /// The error container of the view model the control edits, if it has one.
        /// </summary>
        public ValidationErrorContainer ErrorContainer
        {
            get { return (DataContext as ValidationErrorContainerViewModelBase)?.ErrorContainer; }
        }

        public bool HasErrors
        {
            get { return HasError(this); }
        }

        private static bool HasError(DependencyObject element)
        {
            if (Validation.GetHasError(element))
                return true;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                if (HasError(VisualTreeHelper.GetChild(element, i)))
                    return true;
            }
            return false;
        }
    }
}
