/*
 * Sends one HTTP call for each request object to the server at ServerUrl and turns the reply into
 * the request's response type. ExecuteRequest builds a fresh HttpClient for every call and sets
 * its base address, JSON accept header and Basic authorization from the token. It then appends the
 * request's parameters plus api-version to the request's relative URI and picks GET, POST, PATCH
 * or DELETE from the request kind. When the response type is byte[], a successful body is returned
 * as raw bytes; otherwise it is deserialized from JSON. Failures become exceptions carrying the
 * server's "message" text or a message key, and are logged with the full URL and rethrown.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface
{
    public class AzureRestApiConnection
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AzureRestApiConnection));
        /// <summary>
        /// One serializer instance handles both outgoing request bodies and incoming replies.
        /// </summary>
        private JsonSerializer _jsonSerializer;

        public string ServerUrl { get; private set; }
        public SecureString AuthenticationToken { get; private set; }

        public AzureRestApiConnection(string serverUrl, SecureString authenticationToken)
        {
            this.ServerUrl = serverUrl;
            if (!ServerUrl.EndsWith("/"))
            {
                ServerUrl += "/";
            }

            this.AuthenticationToken = authenticationToken;

            _jsonSerializer = new JsonSerializer();
        }

        private void InitHttpClient(HttpClient httpClient)
        {
            httpClient.BaseAddress = new Uri(this.ServerUrl);
            // Replaces HttpClient's default timeout of 100 seconds with 30 minutes.
            httpClient.Timeout = TimeSpan.FromMinutes(30);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Authorization = GetClientAuthenticationHeader();
        }

        private AuthenticationHeaderValue GetClientAuthenticationHeader()
        {
            // Basic credentials use an empty user name and the token as password: token "abc"
            // becomes ":abc" and is sent as "OmFiYw==". A null token formats as empty, leaving
            // just ":", and the ASCII encoding turns any non-ASCII character into '?'.
            var tokenValue = Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", "", GetStringFromSecureString(AuthenticationToken))));
            return new AuthenticationHeaderValue("Basic", tokenValue);
        }

        /// <summary>
        /// Copies the SecureString into an unmanaged BSTR and reads that into a managed string; the
        /// finally block frees the BSTR even when reading fails. A null input gives a null result.
        /// </summary>
        private static string GetStringFromSecureString(SecureString secureText)
        {
            if (secureText == null)
            {
                return null;
            }

            var unmanagedString = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(secureText);

            try
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringBSTR(unmanagedString);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeBSTR(unmanagedString);
            }
        }

        public TResponseType ExecuteRequest<TResponseType>(AzureRestApiRequest<TResponseType> request)
        {
            _logger.DebugFormat("Executing request of type {0}", request.GetType().FullName);

            // Declared outside the try so the catch can log the URI once it has been built.
            var requestUri = "";

            try
            {
                // A new client is created for each call and disposed by the using block, so
                // headers set in InitHttpClient never carry over between requests.
                using (var httpClient = new HttpClient())
                {
                    InitHttpClient(httpClient);

                    requestUri = request.GetRequestUri();

                    var parameterDict = request.GetRequestParameters();

                    if (parameterDict == null)
                    {
                        parameterDict = new Dictionary<string, string>();
                    }

                    // The dictionary returned by the request is changed in place. Add throws
                    // ArgumentException if it already holds an "api-version" key, so the version
                    // must come only from ApiVersion.
                    parameterDict.Add("api-version", request.ApiVersion);

                    var parameterString = "";
                    if (parameterDict.Any())
                    {
                        // Pairs are joined as key=value with & and no URL escaping; for example,
                        // {"$top":"10"} with version "5.0" can give "?$top=10&api-version=5.0".
                        parameterString = string.Join("&", parameterDict.Select(pair => string.Format("{0}={1}", pair.Key, pair.Value)));
                    }

                    if (!string.IsNullOrWhiteSpace(parameterString))
                    {
                        requestUri += "?" + parameterString;
                    }

                    _logger.DebugFormat("Request Uri {0}{1}", httpClient.BaseAddress, requestUri);


                    var requestContent = request.GetRequestContent();

                    HttpContent postContent = null;
                    // Stream and byte[] bodies are sent as given, with no content type set here;
                    // any other object is serialized to JSON as UTF-8 with the request's media
                    // type.
                    if (requestContent != null)
                    {
                        var streamContent = requestContent as Stream;
                        if (streamContent != null)
                        {
                            postContent = new StreamContent(streamContent);
                        }
                        else
                        {
                            var byteContent = requestContent as byte[];
                            if (byteContent != null)
                            {
                                postContent = new ByteArrayContent(byteContent);
                            }
                            else
                            {
                                postContent = new StringContent(_jsonSerializer.Serialize(requestContent), Encoding.UTF8, request.GetRequestContentMediaType());
                            }
                        }
                    }

                    var response = default(HttpResponseMessage);
                    // GET and DELETE send no body even when content was built, while POST and
                    // PATCH require one. A kind not handled here leaves response null, which is
                    // thrown as "invalid request" below.
                    if (request.RequestKind == RestApiRequestKind.Get)
                    {
                        // .Result blocks the calling thread, and transport errors or timeouts
                        // arrive wrapped in AggregateException.
                        response = httpClient.GetAsync(requestUri).Result;
                    }
                    else if (request.RequestKind == RestApiRequestKind.Post)
                    {
                        if (postContent == null)
                        {
                            throw new Exception($"content not defined");
                        }

                        response = httpClient.PostAsync(requestUri, postContent).Result;
                    }
                    else if (request.RequestKind == RestApiRequestKind.Patch)
                    {
                        if (postContent == null)
                        {
                            throw new Exception("content not defined");
                        }

                        // PATCH is sent through SendAsync on a hand-built message that carries the
                        // body.
                        var method = new HttpMethod("PATCH");
                        var requestMessage = new HttpRequestMessage(method, requestUri)
                        {
                            Content = postContent
                        };
                        response = httpClient.SendAsync(requestMessage).Result;
                    }
                    else if (request.RequestKind == RestApiRequestKind.Delete)
                    {
                        response = httpClient.DeleteAsync(requestUri).Result;
                    }

                    if (response == null)
                    {
                        throw new Exception($"invalid request");
                    }

                    var responseString = default(string);
                    // byte[] results skip JSON: on success the raw bytes are returned, and on
                    // failure the body is read again as text for the error path.
                    if (typeof(TResponseType) == typeof(byte[]))
                    {
                        var byteResult = response.Content.ReadAsByteArrayAsync().Result;
                        if (response.IsSuccessStatusCode)
                        {
                            return (TResponseType)(object)byteResult;
                        }
                        responseString = response.Content.ReadAsStringAsync().Result;
                    }
                    else
                    {
                        responseString = response.Content.ReadAsStringAsync().Result;
                        if (response.IsSuccessStatusCode)
                        {
                            _logger.Debug("Executing request succeeded");

                            var result = DeserializeJsonResult<TResponseType>(responseString);

                            // For reference-type results, a body that is not valid JSON for the
                            // type, or the literal null, makes DeserializeJsonResult return null,
                            // which turns into the message-key exception.
                            if (result == null)
                            {
                                _logger.Error(string.Format("Content could not be deserialized ({0})", responseString));
                                throw new Exception("_MESSAGE_|AzureDevOpsService_LoadProjects_ErrorLoadingResponse");
                            }

                            return result;
                        }
                    }

                    _logger.Debug("Executing request failed");

                    var requestError = default(string);
                    // The error text is the "message" property of a JSON error body; a body
                    // without it falls back to the message key, and an empty body leaves
                    // requestError blank.
                    if (!string.IsNullOrWhiteSpace(responseString))
                    {
                        requestError = ReadResponseMessage(responseString);
                        if (string.IsNullOrWhiteSpace(requestError))
                        {
                            requestError = "_MESSAGE_|AzureDevOpsService_LoadProjects_ErrorLoadingResponse";
                        }
                    }

                    // The status is always a failure at this point, so with a blank error
                    // EnsureSuccessStatusCode throws HttpRequestException naming the status code.
                    // Otherwise the server text is thrown: a body {"message":"Project not found"}
                    // throws Exception("Project not found").
                    if (string.IsNullOrWhiteSpace(requestError))
                    {
                        response.EnsureSuccessStatusCode();
                    }
                    throw new Exception(requestError);
                }
            }
            catch (Exception e)
            {
                // Every failure, including the exceptions thrown above, is logged with the full
                // URL and rethrown with its stack unchanged.
                _logger.Error(string.Format("Executing request ({0}{1}) failed", ServerUrl, requestUri), e);
                throw;
            }
        }

        /// <summary>
        /// Returns "" when the body does not parse as a JSON object and null when it has no
        /// "message" property; the caller treats both as blank.
        /// </summary>
        private string ReadResponseMessage(string responseString)
        {
            var requestError = "";
            var token = DeserializeJsonResult<Newtonsoft.Json.Linq.JObject>(responseString);
            if(token != null)
            {
                requestError = token.Value<string>("message");
            }

            return requestError;
        }

        /// <summary>
        /// Any deserialization exception is swallowed and default(T) returned, so callers see null
        /// for reference types instead of a parse error.
        /// </summary>
        private TResponseType DeserializeJsonResult<TResponseType>(string responseString)
        {
            try
            {
                return _jsonSerializer.Deserialize<TResponseType>(responseString);
            }
            catch
            {
                return default(TResponseType);
            }
        }
    }
}
