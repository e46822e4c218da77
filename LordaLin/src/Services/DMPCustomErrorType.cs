namespace LordaLin.Services
{
    /// <summary>
    /// One validation message of a DMP form field with its severity (an ERROR blocks, a WARNING
    /// only informs).
    /// </summary>
    public class DMPCustomErrorType
    {
        public DMPCustomErrorType(string message, Severity severity)
        {
            Message = message;
            Severity = severity;
        }

        public string Message { get; }

        public Severity Severity { get; }

        public override string ToString() => Message;
    }
}
