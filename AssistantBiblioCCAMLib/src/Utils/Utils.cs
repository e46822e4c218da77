/*
 * Validation rules for two input fields. The date rule accepts only strings that the StringToDate
 * extension can parse with the given culture. The teeth rule rejects non-string values and accepts
 * empty text. For other text, it defers to the dental schema's GetDentsFullList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using AssistantBiblioCCAMLib.Extensions;

namespace AssistantBiblioCCAMLib.Utils
{
    public class DateSoinValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A null or non-string value fails without any parse attempt.
            string strValue = value as string;
            if (strValue != null)
            {
                DateTime? dtValue;
                if (strValue.StringToDate(out dtValue, cultureInfo))
                {
                    return new ValidationResult(true, null);
                }
            }
            return new ValidationResult(false, "Saisie invalide");
        }
    }

    public class DentsSaisieValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            ValidationResult valRes = null;
            try
            {
                string strValue = string.Empty;
                var tbBox = value as string;

                if (tbBox != null)
                    strValue = tbBox;
                else
                {
                    // Null or non-string input is reported invalid at once.
                    valRes = new ValidationResult(false, "Paramètre d'entrée invalide");
                    return valRes;
                }

                // An empty string skips the schema check and is valid.
                if (strValue.Length>=1)
                {
                    List<int> lstDents;
                    bool bIsValid = SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(strValue,out lstDents);
                    if (!bIsValid)
                    {
                        valRes = new ValidationResult(false, "Saisie invalide");
                        return valRes;
                    }
                }

            }
            catch (Exception)
            {

            }

            // Also reached when the schema check throws, because the empty catch lets the text
            // pass as valid.
            return new ValidationResult(true, null);
        }

    }
}
