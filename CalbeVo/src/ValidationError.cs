/*
 * Pairs the name of a failed argument with the message that Validation built for it; both values
 * can be changed after construction.
 */
namespace CalbeVo
{
    /// <summary>
    /// Erreur de validation d'un argument.
    /// </summary>
    public class ValidationError
    {
        public ValidationError(string argumentName, string validationText)
        {
            ArgumentName = argumentName;
            ValidationText = validationText;
        }

        public string ArgumentName { get; set; }
        public string ValidationText { get; set; }
    }
}
