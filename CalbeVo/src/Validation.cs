/*
 * Collects validation failures, each as a ValidationError holding the field name and a French
 * message, and joins the messages into ErrorMessage. The chaining methods in ValidationExtensions
 * create an instance on the first failure and call AddError, which returns the same instance.
 */
using System;
using System.Collections.Generic;

namespace CalbeVo
{
    /// <summary>
    /// Encapsule les erreurs détectées par une chaine d'appels de méthode de validation. (voir méthodes d'extensions)
    /// </summary>
    public sealed class Validation
    {
        #region ctor
        public Validation()
        {
            // ErrorMessage stays null until the first error, which is how AddError knows whether
            // to add a newline first.
            ErrorMessage = null;
            Errors = new List<ValidationError>();
        }
        #endregion

        public List<ValidationError> Errors { get; private set; }
        public String ErrorMessage { get; set; }

        public Validation AddError(string field, VTest method)
        {
            // Messages are joined by newlines with none at the start: errors on a and then b give
            // 'Le champ a …', a newline, then 'Le champ b …'.
            if (ErrorMessage == null)
                ErrorMessage = "";
            else
                ErrorMessage += Environment.NewLine;

            string message = BuildValidationMessage(field, method);

            ErrorMessage += message;

            Errors.Add(new ValidationError(field, message));

            return this;
        }

        /// <summary>
        /// Starts with 'Le champ &lt;name&gt; ' and appends the text for the test; any test not
        /// listed gets the generic invalid-value text.
        /// </summary>
        string BuildValidationMessage(string fieldName, VTest method)
        {
            string msg = "Le champ " + fieldName + " ";
            switch (method)
            {
                case VTest.NOTNULL:
                    msg += "ne peut pas être null";
                    break;
                case VTest.INT_POSITIV:
                    msg += "doit être positif";
                    break;
                case VTest.INT_SPOSITIV:
                    msg += "doit être strictement positif";
                    break;
                case VTest.NOTEMPTY:
                    msg += "ne peut pas être vide";
                    break;
                case VTest.ARRAY_NOT_EMPTY:
                    msg += "doit contenir au moins une donnée";
                    break;
                case VTest.ARRAY_NOT_UNIQUE:
                    msg += "contient des données qui se chevauchent";
                    break;
                case VTest.ARRAY_CONTAINS_NULLS:
                    msg += "contient au moins une valeur null";
                    break;
                case VTest.CONDITION_FAILED:
                    msg += "a un format incorrect";
                    break;
                case VTest.MAXSIZE:
                    msg += "contient un trop grand nombre de caractères";
                    break;
                case VTest.MINSIZE:
                    msg += "contient un nombre de caractères trop faible";
                    break;
                default:
                    msg += "n'est pas valide";
                    break;
            }
            return msg;
        }
    }  
}
