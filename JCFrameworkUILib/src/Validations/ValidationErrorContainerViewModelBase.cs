using GalaSoft.MvvmLight;

namespace JCFrameworkUILib.Validations
{
    /// <summary>
    /// Base of the view models behind a ValidationUserControl: it holds the errors that the
    /// control's validators report, and ErrorCount tells how many are pending.
    /// </summary>
    public abstract class ValidationErrorContainerViewModelBase : ViewModelBase
    {
        public ValidationErrorContainer ErrorContainer { get; } = new ValidationErrorContainer();

        public int ErrorCount
        {
            get { return ErrorContainer.Count; }
        }
    }
}
