using GalaSoft.MvvmLight;

namespace JCFrameworkUILib.Validations
{
    /// <summary>
    /// Base of the view models behind a ValidationUserControl; validation itself goes through the
    /// bound items (IDataErrorInfo), so it adds nothing to ViewModelBase yet.
    /// </summary>
    public abstract class ValidationErrorContainerViewModelBase : ViewModelBase
    {
    }
}
