using System;

namespace BeldaZo.Manager
{
    /// <summary>
    /// A query of the SRT library failed or its answer could not be decoded (SRTManager).
    /// </summary>
    public class SRTException : Exception
    {
        public SRTException(string message) : base(message)
        {
        }
    }
}
