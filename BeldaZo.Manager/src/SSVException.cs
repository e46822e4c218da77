using System;

namespace BeldaZo.Manager
{
    /// <summary>
    /// The SSV library (card reader) answered an error code (SSVManager).
    /// </summary>
    public class SSVException : Exception
    {
        public int ResultCode { get; }

        public SSVException(int resultCode, string message) : base(message)
        {
            ResultCode = resultCode;
        }
    }
}
