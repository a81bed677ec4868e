/*
 * Builds and sends one HTTP request to the extension service and returns the reply as a string or
 * as a deserialized object. A resource sets the method, sub-path, query arguments, body and
 * timeout, then calls Execute. BuildUrl assembles the URL, and InternalExecute picks the verb,
 * sends any body as camel-cased JSON and decodes the reply as UTF-8. A WebException that carries a
 * server response is logged and replaced by an ExtensionServiceRequestException.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Resources;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Serialization;
using log4net;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication
{
	internal class ExtensionServiceQuery
	{
		private readonly ExtensionServiceConnection _connection;

		private readonly IExtensionServiceResource _resource;

		private readonly ExtensionServiceContentSerializer _serializer = new ExtensionServiceContentSerializer();

		/// <summary>
		/// A list, not a dictionary, so a name can repeat and arguments keep the order they were
		/// added in.
		/// </summary>
		private readonly List<KeyValuePair<string, string>> _httpArguments = new List<KeyValuePair<string, string>>();

		// Default timeout: 100 seconds
		private long? _timeout;

		private static readonly ILog _logger = LogManager.GetLogger(typeof(ExtensionServiceQuery));

		internal ExtensionServiceRequestMethod RequestMethod { get; set; }

		internal string SubPath { get; set; }

		/// <summary>
		/// Null means unset, and InternalExecute then uses 100000 ms. Zero or less is stored as -1.
		/// Null passes through unchanged because comparing null with 0 gives false.
		/// </summary>
		internal long? TimeoutMillis
		{
			get { return _timeout; }
			set
			{
				if (value <= 0) { value = -1; }
				_timeout = value;
			}
		}

		public ExtensionServiceQuery(ExtensionServiceConnection connection, IExtensionServiceResource resource)
		{
			_connection = connection;
			_resource = resource;
			RequestMethod = ExtensionServiceRequestMethod.GET;
		}

		internal void AddHttpArgument(string name, string value)
		{
			_httpArguments.Add(new KeyValuePair<string, string>(name, value));
		}

		internal void AddHttpArguments(IEnumerable<KeyValuePair<string, string>> arguments)
		{
			foreach (var kvp in arguments)
			{
				AddHttpArgument(kvp.Key, kvp.Value);
			}
		}

		internal object Content { get; set; }

		internal T Execute<T>()
		{
			string responseData = InternalExecute();
			// Uses the same camel-case settings as request bodies; a reply that does not fit T
			// throws here.
			return _serializer.Deserialize<T>(responseData);
		}

		internal string Execute()
		{
			return InternalExecute();
		}

		protected internal virtual string InternalExecute()
		{
			var url = BuildUrl();
			string responseData = string.Empty;

			// Convert.ToInt32 throws OverflowException for a stored value above int.MaxValue.
			var timeout = TimeoutMillis.HasValue ? Convert.ToInt32(TimeoutMillis.Value) : 100000;
			using (var webClient = new ExtendedWebClient { TimeoutMillis = timeout })
			{
				webClient.Encoding = Encoding.UTF8;
				try
				{
					if (RequestMethod == ExtensionServiceRequestMethod.GET)
					{
						responseData = webClient.DownloadString(url);
					}
					else if (RequestMethod == ExtensionServiceRequestMethod.POST)
					{
						// POST, PUT and DELETE each send Content as UTF-8 JSON. They send a body
						// even when no Content was set, because Json.NET serializes null as null.
						webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
						byte[] responseBytes = webClient.UploadData(url, "POST", Encoding.UTF8.GetBytes(_serializer.Serialize(Content)));
						responseData = Encoding.UTF8.GetString(responseBytes);
					}
					else if (RequestMethod == ExtensionServiceRequestMethod.PUT)
					{
						webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
						byte[] responseBytes = webClient.UploadData(url, "PUT", Encoding.UTF8.GetBytes(_serializer.Serialize(Content)));
						responseData = Encoding.UTF8.GetString(responseBytes);
					}
					else if (RequestMethod == ExtensionServiceRequestMethod.DELETE)
					{
						webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
						byte[] responseBytes = webClient.UploadData(url, "DELETE", Encoding.UTF8.GetBytes(_serializer.Serialize(Content)));
						responseData = Encoding.UTF8.GetString(responseBytes);
					}
					else
					{
						// Not a WebException, so it skips the catch below and is not logged.
						throw new NotSupportedException("Unknown request method.");
					}
				}
				catch (WebException wex)
				{
					// ProcessErrorResponse throws its own exception when the server sent a
					// response. Only when there was no response does it return, and the bare throw
					// then rethrows the original WebException.
					ProcessErrorResponse(wex);
					throw;
				}
			}

			return responseData;
		}

		protected string BuildUrl()
		{
			// Parts are joined with no separator added. Example: ServerUrl S, Path
			// /api/v1/extensions, SubPath /files and arguments filePaths=a, filePaths=b give
			// S/api/v1/extensions/files?filePaths=a&filePaths=b.
			string url = string.Format("{0}{1}", _connection.ServerUrl, _resource.Path);
			
			//subpath e.g. producttypeapi/{id}
			if (!string.IsNullOrWhiteSpace(SubPath))
			{
				url = string.Format("{0}{1}", url, SubPath);
			}

			//Gathers all parameters which are dynamic in the end of the URL. e.g. .../statemachineeditor/check?rev=2
			if (_httpArguments.Count > 0)
			{
				// Keys and values go into the query string exactly as passed, with no escaping.
				url = string.Format("{0}?{1}", url, string.Join("&", _httpArguments.Select(kvp => string.Format("{0}={1}", kvp.Key, kvp.Value))));
			}

			return url;
		}

		protected void ProcessErrorResponse(WebException wex)
		{
			_logger.Error("Error on sending HTTP request.", wex);

			var response = wex.Response;
            if (response != null)
			{
				using (var httpErrorResponse = (HttpWebResponse)response)
				{
					// The error body is expected as JSON in the error response shape; otherwise
					// the plain web exception message is used.
					string responseData = new StreamReader(httpErrorResponse.GetResponseStream()).ReadToEnd();
					ExtensionErrorResponse errorResponse = null;
					try
					{
						// A body that is not JSON throws here; the catch only logs, so the
						// fallback below still runs.
						errorResponse = _serializer.Deserialize<ExtensionErrorResponse>(responseData);
					}
					catch (Exception parseException)
					{
						_logger.Error("Error message of HTTP request could not be parsed.", parseException);
					}
					// Null after a failed parse or a JSON null body; the status code is kept and
					// the WebException message is used.
					if (errorResponse == null)
					{
						throw new ExtensionServiceRequestException(httpErrorResponse.StatusCode, wex.Message, wex);
					}
					var innerException = CreateExceptionFromErrorResponse(errorResponse, wex);
					var errorMessage = errorResponse.Message;

					_logger.Error("Error message of HTTP request could be parsed: " + FormatErrorResponseMessage(errorResponse));

					throw new ExtensionServiceRequestException(httpErrorResponse.StatusCode, errorMessage, innerException);
				}
			}
		}

		/// <summary>
		/// Joins the messages of the whole nested chain with spaces, outermost first, so a message
		/// A with a nested B gives A B.
		/// </summary>
		private string FormatErrorResponseMessage(ExtensionErrorResponse errorResponse)
		{
			var result = errorResponse.Message;

			if (errorResponse.NestedError != null)
			{
				result = string.Format("{0} {1}", result, FormatErrorResponseMessage(errorResponse.NestedError));
			}

			return result;
		}

		/// <summary>
		/// Builds one Exception per level of the error chain, outermost first, and hangs the
		/// WebException under the innermost one. Example: an outer key K with a nested message m
		/// and no key gives Exception(_MESSAGE_|K) wrapping Exception(m) wrapping the WebException.
		/// </summary>
		private Exception CreateExceptionFromErrorResponse(ExtensionErrorResponse errorResponse, WebException wex)
		{
			const string localizationKeyPrefix = "_MESSAGE_|{0}";
			string errorMessage = string.IsNullOrEmpty(errorResponse.LocalizationKey)
				? errorResponse.Message
				: string.Format(localizationKeyPrefix, errorResponse.LocalizationKey);

			var innerErrorResponse = errorResponse.NestedError;
			var innerInnerException = innerErrorResponse != null
				? CreateExceptionFromErrorResponse(innerErrorResponse, wex)
				: null;

			return (innerInnerException != null)
				? new Exception(errorMessage, innerInnerException)
				: new Exception(errorMessage, wex);
		}
	}
}
