/*
 * Carries the HTTP status of a failed request and reports its message as a "_MESSAGE_|" string
 * built from the status name and the server's message.
 */
using System;
using System.Net;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication
{
    class CognitiveServicesRequestException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public CognitiveServicesRequestException(HttpStatusCode statusCode, string errorMessage, Exception innerException)
            : base(errorMessage, innerException)
        {
            this.StatusCode = statusCode;
        }

        public override string Message
        {
            get
            {
                // The status formats as its enum name, so NotFound with "x" gives
                // "_MESSAGE_|CognitiveServices_Exceptions_ServerReturnedError|NotFound|x".
                return string.Format("_MESSAGE_|CognitiveServices_Exceptions_ServerReturnedError|{0}|{1}", this.StatusCode, base.Message);
            }
        }
    }
}
