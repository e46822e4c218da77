/*
 * Validates a bound phone field: a null, non-string or blank value fails as a required field, text
 * that IsMobilePhoneNumber rejects fails as invalid, and anything else passes.
 */
using System.Globalization;
using System.Windows.Controls;
using ShortNoticeList.ViewModel;
using GalaSoft.MvvmLight;
using ShortNoticeList.Presentation.Utils;

namespace ShortNoticeList.Validators
{
	public class PhoneNumberValidator : ValidationRule
	{
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{

			string val = value as string;

			if (val != null)
			{
				if (string.IsNullOrWhiteSpace(val))
				{
					return new ValidationResult(false, "Le champ téléphone est obligatoire");
				}

				if (!val.IsMobilePhoneNumber())
				{
					return new ValidationResult(false, "Le numéro est invalide");
				}

				return ValidationResult.ValidResult;
			}

			return new ValidationResult(false, "Le champ téléphone est obligatoire");
		}
	}
}
