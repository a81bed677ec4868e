/*
 * Exception for a failed extension service request, carrying the HTTP status code.
 */
using System.Net;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication
{
    internal class ExtensionServiceRequestException : System.Exception
	{
		public HttpStatusCode StatusCode { get; private set; }

        public ExtensionServiceRequestException(HttpStatusCode statusCode, string errorMessage, System.Exception innerException)
			: base(errorMessage, innerException)
		{
			StatusCode = statusCode;
		}

		/// <summary>
		/// Ignores the constructor's message and always returns a key built from the status name:
		/// NotFound gives _MESSAGE_|ExtensionService_Exceptions_NodeJsReturnedError|NotFound.
		/// </summary>
		public override string Message
		{
			get { return string.Format("_MESSAGE_|ExtensionService_Exceptions_NodeJsReturnedError|{0}", StatusCode); }
		}
	}
}
