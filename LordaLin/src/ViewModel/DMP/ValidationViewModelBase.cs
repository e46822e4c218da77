/*
 * Keeps validation errors per property name and exposes them through INotifyDataErrorInfo. AddErr
 * and RemoveErr raise ErrorsChanged and then re-notify HasErrors so bound controls update.
 * HasErrors counts only entries with ERROR severity.
 */
using GalaSoft.MvvmLight;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LordaLin.Services;

namespace LordaLin.ViewModel.DMP
{
    public class ValidationViewModelBase : ViewModelBase, INotifyDataErrorInfo
    {
        readonly System.Collections.Generic.Dictionary<string, ICollection<DMPCustomErrorType>> _validationErrors = new System.Collections.Generic.Dictionary<string, ICollection<DMPCustomErrorType>>();

        /// <summary>
        /// Replaces the whole error collection for that name rather than merging it.
        /// </summary>
        public void AddErr(string name, ICollection<DMPCustomErrorType> errors)
        {
            if (_validationErrors.ContainsKey(name))
            {
                _validationErrors[name] = errors;
            }
            else
            {
                _validationErrors?.Add(name, errors);
            }

            RaiseErrorsChanged(name);
        }

        /// <summary>
        /// Returns false without raising any event when the name has no stored errors.
        /// </summary>
        public bool RemoveErr(string name)
        {
            if (_validationErrors.ContainsKey(name))
            {
                var result = _validationErrors?.Remove(name);
                RaiseErrorsChanged(name);
                return result ?? false;
            }
            return false;
        }

        #region INotifyDataErrorInfo

        /// <summary>
        /// Entries of other severities stay stored and are returned by GetErrors, but they do not
        /// make HasErrors true.
        /// </summary>
        public bool HasErrors => _validationErrors.Values.SelectMany(v => v).Where(x => x.Severity == Severity.ERROR).Count() > 0;

        public event System.EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

        void RaiseErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
            RaisePropertyChanged(() => HasErrors);
        }

        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name returns null, so no object-level errors are reported.
            return string.IsNullOrEmpty(propertyName) || !_validationErrors.ContainsKey(propertyName) ? null : _validationErrors[propertyName];
        }

        #endregion INotifyDataErrorInfo
    }
}
