using System;
using System.Net;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// Thrown when the server answers a query with an error status; the message holds the server's error messages.
    /// </summary>
    public class JiraRequestException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public JiraRequestException(HttpStatusCode statusCode, string message, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }
    }
}
