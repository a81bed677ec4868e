/*
 * Builds one HTTP request to a cognitive-services server and returns the raw response text or a
 * deserialized object. The URL comes from the connection's server URL, the resource path, an
 * optional sub-path and query arguments, and the JSON body comes from Content; ExtendedWebClient
 * sends it. Callers set RequestMethod, SubPath, TimeoutMillis, Content and the arguments before
 * calling Execute, because all of them are read only at send time. A failed request goes through
 * ProcessErrorResponse, which logs it and turns a server error body into a
 * CognitiveServicesRequestException.
 */
using log4net;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Resources;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication
{
    class CognitiveServicesQuery
    {
        private readonly CognitiveServicesConnection _connection;
        private readonly ICognitiveServicesResource _resource;

        private readonly CognitiveServicesContentSerializer _serializer = new CognitiveServicesContentSerializer();
        /// <summary>
        /// Arguments keep their insertion order and any duplicates, and each one becomes one
        /// name=value pair in BuildUrl.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _httpArguments = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Null means no timeout was set, so InternalExecute falls back to 100000 ms.
        /// </summary>
        private long? _timeout;

        internal CognitiveServicesRequestMethod RequestMethod { get; set; }

        internal string SubPath { get; set; }

        internal long? TimeoutMillis
        {
            get { return _timeout; }
            // A non-positive value is stored as -1, which ExtendedWebClient turns into an infinite
            // request timeout. Null passes through unchanged because null <= 0 is false, so the
            // default still applies. For example, 0 becomes -1 and 5000 stays 5000.
            set
            {
                if (value <= 0)
                {
                    value = -1;
                }

                _timeout = value;
            }
        }

        public CognitiveServicesQuery(CognitiveServicesConnection connection, ICognitiveServicesResource resource)
        {
            this._connection = connection;
            this._resource = resource;

            // GET is the default, so a query sends no body unless the method is changed.
            this.RequestMethod = CognitiveServicesRequestMethod.GET;
        }

        internal void AddHttpArgument(string name, string value)
        {
            this._httpArguments.Add(new KeyValuePair<string, string>(name, value));
        }

        internal void AddHttpArguments(IEnumerable<KeyValuePair<string, string>> arguments)
        {
            foreach(KeyValuePair<string, string> argument in arguments)
            {
                this.AddHttpArgument(argument.Key, argument.Value);
            }
        }

        /// <summary>
        /// Serialized only for POST, PUT and DELETE; a GET ignores it.
        /// </summary>
        internal Object Content { get; set; }

        /// <summary>
        /// Sends the request and deserializes the response text into T with the same serializer
        /// that encodes Content.
        /// </summary>
        internal T Execute<T>()
        {
            string jsonResponse = this.InternalExecute();
            return this._serializer.Deserialize<T>(jsonResponse);
        }

        internal string Execute()
        {
            return this.InternalExecute();
        }

        protected internal virtual string InternalExecute()
        {
            string url = this.BuildUrl();
            string jsonResponse = string.Empty;
            // A null timeout falls back to 100000 ms, while the -1 stored by the setter is passed
            // on unchanged and means no limit.
            int timeout = this.TimeoutMillis.HasValue ? Convert.ToInt32(this.TimeoutMillis.Value) : (Convert.ToInt32(100000));
            ExtendedWebClient client = new ExtendedWebClient() { TimeoutMillis = timeout };
            // The using block disposes the client once the response has been read or the error has
            // been handled.
            using (WebClient webClient = client)
            {
                // This encoding applies to the text that DownloadString decodes; the upload
                // branches decode their returned bytes explicitly as UTF-8.
                webClient.Encoding = Encoding.UTF8;

                try
                {
                    if (this.RequestMethod == CognitiveServicesRequestMethod.GET)
                    {
                        jsonResponse = webClient.DownloadString(url);

                    }
                    else
                    {
                        if (this.RequestMethod == CognitiveServicesRequestMethod.POST)
                        {
                            // Only POST also sends Accept: application/json; PUT and DELETE send
                            // only the Content-Type header.
                            webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                            webClient.Headers.Add(HttpRequestHeader.Accept, "application/json");
                            jsonResponse = Encoding.UTF8.GetString(webClient.UploadData(url, "POST", Encoding.UTF8.GetBytes(this._serializer.Serialize(this.Content))));
                        }
                        else if (this.RequestMethod == CognitiveServicesRequestMethod.PUT)
                        {
                            webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                            jsonResponse = Encoding.UTF8.GetString(webClient.UploadData(url, "PUT", Encoding.UTF8.GetBytes(this._serializer.Serialize(this.Content))));
                        }
                        else if (this.RequestMethod == CognitiveServicesRequestMethod.DELETE)
                        {
                            webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");

                            jsonResponse = Encoding.UTF8.GetString(webClient.UploadData(url, "DELETE", Encoding.UTF8.GetBytes(this._serializer.Serialize(this.Content))));
                        }
                        else
                        {
                            // Reached only for a RequestMethod value outside the four enum
                            // members, such as one cast from an int.
                            throw new NotSupportedException("Unknown request method.");
                        }
                    }
                }
                catch (WebException wex)
                {
                    // When the server sent a response, ProcessErrorResponse throws
                    // CognitiveServicesRequestException itself. The rethrow below therefore runs
                    // only when the WebException carries no response, as on a connection failure.
                    this.ProcessErrorResponse(wex);
                    throw;
                }
            }

            return jsonResponse;
        }

        protected string BuildUrl()
        {
            string url = string.Format("{0}{1}", this._connection.ServerUrl, this._resource.Path);

            if (!string.IsNullOrWhiteSpace(this.SubPath))
            {
                url = string.Format("{0}{1}", url, this.SubPath);
            }

            if (_httpArguments.Count > 0)
            {
                // Names and values are inserted as given, joined by & after a single ?.
                url = string.Format("{0}?{1}", url, String.Join("&", this._httpArguments.Select<KeyValuePair<string, string>, string>(kvp => { return string.Format("{0}={1}", kvp.Key, kvp.Value); })));
            }

            return url;
        }

        /// <summary>
        /// Always logs the WebException first. If a response is present, it reads the body and
        /// throws; otherwise it returns and leaves the rethrow to the caller.
        /// </summary>
        protected void ProcessErrorResponse(WebException wex)
        {
            _logger.Error(_CONSOLE_ERROR_LOG_MESSAGE_TEXT, wex);

            if (wex.Response != null)
            {
                // Disposing the response also closes its stream.
                using (HttpWebResponse response = (HttpWebResponse)wex.Response)
                {
                    string message = string.Empty;
                    Exception exception = null;

                    string requestResponse = new StreamReader(response.GetResponseStream()).ReadToEnd();

                    try
                    {
                        // Tries to read the body as a structured error; any exception in this
                        // block, from parsing or later steps, falls through to the plain-text
                        // fallback below.
                        CognitiveServicesErrorResponse error = this._serializer.Deserialize<CognitiveServicesErrorResponse>(requestResponse);
                        exception = this.CreateExceptionFromErrorResponse(error, wex);
                        message = error.Message;
                        _logger.Error("Error message of HTTP request could be parsed: " + this.FormatErrorResponseMessage(error));
                    }
                    catch
                    {
                        try
                        {
                            // Treats the body as HTML and converts it to RTF and then to plain
                            // text; if that conversion throws, the raw body becomes the message.
                            message = RtfConverter.ConvertToPlainText(RtfConverter.ConvertFromHtml(requestResponse, string.Empty, 1.0d));
                        }
                        catch
                        {
                            message = requestResponse;
                        }
                        _logger.Error(message + Environment.NewLine + requestResponse);
                    }

                    // The exception is still null when the body was not a structured error, so the
                    // thrown exception then has no inner exception.
                    throw new CognitiveServicesRequestException(response.StatusCode, message, exception);
                }
            }
        }

        /// <summary>
        /// Walks the nested error chain recursively and joins the messages with spaces, so "Outer"
        /// wrapping "Inner" gives "Outer Inner".
        /// </summary>
        private string FormatErrorResponseMessage(CognitiveServicesErrorResponse errorResponse)
        {
            string message = errorResponse.Message;

            if (errorResponse.NestedError != null)
            {
                message = string.Format("{0} {1}", message, this.FormatErrorResponseMessage(errorResponse.NestedError));
            }

            return message;
        }

        /// <summary>
        /// Builds one Exception per nesting level, outermost first, and the innermost one wraps the
        /// original WebException. A localization key takes precedence over the message and is
        /// written as "_MESSAGE_|key". For example, error A with key "K" nesting error B with
        /// message "m" gives Exception("_MESSAGE_|K") wrapping Exception("m") wrapping wex.
        /// </summary>
        private Exception CreateExceptionFromErrorResponse(CognitiveServicesErrorResponse errorResponse, WebException wex)
        {
            string errorMessage = string.IsNullOrEmpty(errorResponse.LocalizationKey) ? errorResponse.Message : string.Format("_MESSAGE_|{0}", errorResponse.LocalizationKey);
            Exception exception = errorResponse.NestedError != null ? this.CreateExceptionFromErrorResponse(errorResponse.NestedError, wex) : null;
            if (exception != null)
            {
                return new Exception(errorMessage, exception);
            }

            return new Exception(errorMessage, wex);
        }

        /// <summary>
        /// The logger is named after the declaring class and is shared by all instances.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly String _CONSOLE_ERROR_LOG_MESSAGE_TEXT = "Error on sending HTTP request.";
    }
}
