/*
 * Binding rule for a single e-mail address: anything that is not a non-blank string fails with the
 * required message, and otherwise the trimmed text must match the pattern.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace JCFrameworkUILib.Validations
{
    /// <summary>
    /// Binding rule accepting one e-mail address (name@domain.tld); an empty value is refused.
    /// </summary>
    public class EmailValidator : ValidationRule
    {
        /// <summary>
        /// Anchored at both ends, with IgnoreCase: the local part is dot-separated runs of allowed
        /// characters, and the domain needs at least one dot. No label may start or end with a
        /// hyphen.
        /// </summary>
        private static readonly Regex EmailRegex = new Regex(
            @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
            RegexOptions.IgnoreCase);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string email = value as string;
            if (string.IsNullOrWhiteSpace(email))
                return new ValidationResult(false, "L'adresse email est obligatoire.");
            if (!EmailRegex.IsMatch(email.Trim()))
                return new ValidationResult(false, "L'adresse email n'est pas valide.");
            return ValidationResult.ValidResult;
        }
    }
}
