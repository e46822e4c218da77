/*
 * Exception that carries an ESmsServiceError code. Every constructor argument is optional, and the
 * defaults are code NONE and no inner exception.
 */
using System;


namespace OblaDor.Sms.XClient.Service
{


    public class SmsServiceException : Exception
    {
        public SmsServiceException(ESmsServiceError code = ESmsServiceError.NONE, string message = "", Exception innerException = null) : base(message, innerException)
        {
            Code = code;
        }
        public ESmsServiceError Code { get; set; }
    }
}
