/*
 * Turns a server error body into one display string: model-state errors take precedence over
 * Message, and a fixed fallback text is used when neither is present.
 */
using System.Collections.Generic;

namespace JCFrameworkUILib.Helpers
{
    public class ErrorServerResponse
    {
        public string Message { get; set; }
        public string ExceptionMessage { get; set; }

        public Dictionary<string, List<string>> ModelState { get; set; }

        public string GetErrorMessage()
        {
            string message = string.Empty;
            // A non-null ModelState wins even when it is empty, which gives an empty string. Every
            // error is prefixed with a newline, so errors A and B give "\nA\nB", with a leading
            // newline.
            if (ModelState != null)
            {
                foreach (var variable in ModelState)
                {
                    foreach (var error in variable.Value)
                    {
                        message += ("\n" + error);
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(Message))
            {
                message = Message + "\n" + ExceptionMessage;
            }
            else
            {
                message = "Erreur Inconnue.";
            }

            return message;
        }
    }
}
