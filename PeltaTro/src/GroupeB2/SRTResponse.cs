/*
 * Wraps a result with an optional error message and exception.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class SRTResponse<T>
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public T Data { get; set; }
        public Exception Exception { get; set; }

        public SRTResponse(T data, string errorMessage = null, Exception ex = null)
        {
            this.Data = data;
            this.ErrorMessage = errorMessage;
            // Success depends only on the message: passing an exception with no message still
            // counts as success.
            this.Success = String.IsNullOrEmpty(errorMessage);
            this.Exception = ex;
        }
    }
}
