using System.Collections.Generic;
using System.Linq;

namespace JCFrameworkUILib.Validations
{
    /// <summary>
    /// The validation errors of a view model, by the binding path of the property they concern
    /// ("AccountSelected.Password"); the edit controls add and clear them.
    /// </summary>
    public class ValidationErrorContainer
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public int Count
        {
            get { return _errors.Values.Sum(e => e.Count); }
        }

        public void AddPropertyError(string propertyPath, string message)
        {
            List<string> errors;
            if (!_errors.TryGetValue(propertyPath, out errors))
                _errors[propertyPath] = errors = new List<string>();
            if (!errors.Contains(message))
                errors.Add(message);
        }

        public void ClearPropertyErrors(string propertyPath)
        {
            _errors.Remove(propertyPath);
        }
    }
}
