/*
 * Sends GET, POST and PUT requests to a REST service under its "/api/" path and turns each reply
 * body into objects with Json.NET. Every public method hands off to a private Internal helper,
 * which opens a new WebClient and, in the Authorized variants, adds a bearer Authorization header
 * built from the authentication's AccessToken and targets its ServiceUrl; the others target a
 * given base address. An Execute method then sends the request. A WebException goes to
 * HttpExceptionHelper.HandleWebException, which throws on every path, so a public method either
 * returns the deserialized body or raises. Besides constants, calls share no state.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Communication;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Converter;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Communication
{
    public static class HttpCommunicatorBase
    {
        private const string ApiAddress = "/api/";
        /// <summary>
        /// Put in front of the access token so that the Authorization header reads "bearer "
        /// followed by the token; SetTokenAuthentication writes the value exactly as given.
        /// </summary>
        private const string AuthorizationHeaderPrefix = "bearer ";

        /// <summary>
        /// HTTP method names handed to WebClient.UploadValues and UploadString; GET needs no name
        /// because DownloadData always issues a GET.
        /// </summary>
        public const string GET = "GET";
        public const string POST = "POST";
        public const string PUT = "PUT";

        /// <summary>
        /// Builds a fresh settings object on every read, so a caller that changes the returned
        /// settings does not affect later deserializations; each instance carries an
        /// EntityIdJsonConverter.
        /// </summary>
        public static JsonSerializerSettings DefaultSettings
        {
            get
            {
                return new JsonSerializerSettings
                {
                    Converters = { new EntityIdJsonConverter() },
                };
            }
        }

        /// <summary>
        /// Without a result type, Json.NET yields a generic JSON token tree or a primitive instead
        /// of a typed object, so the caller must inspect it; the overload below converts straight
        /// into resultType.
        /// </summary>
        public static object AuthorizedGet(RemoteServiceEndpointAuthentication loginData, string endpointName)
        {
            string rawResult = AuthorizedInternalGet(loginData, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        public static object AuthorizedGet(RemoteServiceEndpointAuthentication loginData, string endpointName, Type resultType)
        {
            string rawResult = AuthorizedInternalGet(loginData, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, DefaultSettings);
        }

        /// <summary>
        /// Unauthenticated variant: no Authorization header is added and baseAddress takes the
        /// place of the authentication's ServiceUrl.
        /// </summary>
        public static object Get(string baseAddress, string endpointName)
        {
            string rawResult = InternalGet(baseAddress, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        public static object Get(string baseAddress, string endpointName, Type resultType)
        {
            string rawResult = InternalGet(baseAddress, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, DefaultSettings);
        }

        /// <summary>
        /// Sends the dictionary as a form-encoded key=value body rather than a JSON string; the
        /// shape matches the login bodies that HttpCommunicatorHelper.FillBodyWithLoginData builds.
        /// </summary>
        public static object AuthorizedPostUrlEncoded(RemoteServiceEndpointAuthentication loginData, Dictionary<string, string> requestBody, string endpointName)
        {
            string rawResult = AuthorizedInternalPostUrlEncoded(loginData, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        public static object AuthorizedPostUrlEncoded(RemoteServiceEndpointAuthentication loginData, Dictionary<string, string> requestBody, string endpointName, Type resultType)
        {
            string rawResult = AuthorizedInternalPostUrlEncoded(loginData, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, DefaultSettings);
        }

        public static object PostUrlEncoded(string baseaddress, Dictionary<string, string> requestBody, string endpointName)
        {
            string rawResult = InternalPostUrlEncoded(baseaddress, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        /// <summary>
        /// The only overload that accepts custom serializer settings; passing null falls back to a
        /// fresh DefaultSettings instance.
        /// </summary>
        public static object PostUrlEncoded(string baseaddress, Dictionary<string, string> requestBody, string endpointName, Type resultType, JsonSerializerSettings settings = null)
        {
            string rawResult = InternalPostUrlEncoded(baseaddress, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, settings ?? DefaultSettings);
        }

        /// <summary>
        /// requestBody is sent exactly as given, so the caller must already have serialized it; no
        /// content type is set anywhere in this class.
        /// </summary>
        public static object AuthorizedPost(RemoteServiceEndpointAuthentication loginData, string requestBody, string endpointName)
        {
            string rawResult = AuthorizedInternalPost(loginData, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        public static object AuthorizedPost(RemoteServiceEndpointAuthentication loginData, string requestBody, string endpointName, Type resultType)
        {
            string rawResult = AuthorizedInternalPost(loginData, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, DefaultSettings);
        }

        public static object Post(string baseaddress, string requestBody, string endpointName)
        {
            string rawResult = InternalPost(baseaddress, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        public static object Post(string baseaddress, string requestBody, string endpointName, Type resultType)
        {
            string rawResult = InternalPost(baseaddress, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, DefaultSettings);
        }

        public static object AuthorizedPut(RemoteServiceEndpointAuthentication loginData, string requestBody, string endpointName)
        {
            string rawResult = AuthorizedInternalPut(loginData, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        public static object AuthorizedPut(RemoteServiceEndpointAuthentication loginData, string requestBody, string endpointName, Type resultType)
        {
            string rawResult = AuthorizedInternalPut(loginData, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, DefaultSettings);
        }

        public static object Put(string baseaddress, string requestBody, string endpointName)
        {
            string rawResult = InternalPut(baseaddress, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, DefaultSettings);
        }

        public static object Put(string baseaddress, string requestBody, string endpointName, Type resultType)
        {
            string rawResult = InternalPut(baseaddress, requestBody, endpointName);
            return JsonConvert.DeserializeObject(rawResult, resultType, DefaultSettings);
        }

        /// <summary>
        /// Returns the raw response body. The catch block never completes normally, because
        /// HandleWebException throws on every path, so the final return runs only after a
        /// successful request; exceptions other than WebException pass through uncaught.
        /// </summary>
        private static string AuthorizedInternalGet(RemoteServiceEndpointAuthentication loginData, string endpointName)
        {
            string result = string.Empty;
            // A new client per call, disposed by the using block, so the Authorization header set
            // below never carries over to another request.
            using (WebClient client = new WebClient())
            {
                try
                {
                    // The header has to be in place before ExecuteGet sends the request; its full
                    // value is "bearer " followed by loginData.AccessToken.
                    HttpCommunicatorHelper.SetTokenAuthentication(client, AuthorizationHeaderPrefix + loginData.AccessToken);
                    // The authentication's ServiceUrl serves as the base address, so the request
                    // goes to ServiceUrl + "/api/" + endpointName.
                    result = ExecuteGet(client, loginData.ServiceUrl, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }

        private static string InternalGet(string baseAddress, string endpointName)
        {
            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    result = ExecuteGet(client, baseAddress, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }

        private static string AuthorizedInternalPostUrlEncoded(RemoteServiceEndpointAuthentication loginData, Dictionary<string, string> requestBody, string endpointName)
        {

            // Copies the dictionary into the NameValueCollection that WebClient.UploadValues
            // expects; dictionary keys are unique, so each name appears once, and an empty
            // dictionary yields an empty form body.
            var requestParams = new NameValueCollection();
            foreach (var keyValuePair in requestBody)
            {
                requestParams.Add(keyValuePair.Key, keyValuePair.Value);
            }

            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    HttpCommunicatorHelper.SetTokenAuthentication(client, AuthorizationHeaderPrefix + loginData.AccessToken);
                    result = ExecutePost(client, requestParams, loginData.ServiceUrl, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }

        private static string InternalPostUrlEncoded(string baseaddress, Dictionary<string, string> requestBody, string endpointName)
        {
            
            // Same dictionary-to-collection conversion as the authorized variant, feeding the
            // form-encoded ExecutePost overload.
            var requestParams = new NameValueCollection();
            foreach (var keyValuePair in requestBody)
            {
                requestParams.Add(keyValuePair.Key, keyValuePair.Value);
            }

            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    result = ExecutePost(client, requestParams, baseaddress, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }


        /// <summary>
        /// requestBody is a string, so the string overload of ExecutePost is chosen and the body
        /// goes out unchanged.
        /// </summary>
        private static string AuthorizedInternalPost(RemoteServiceEndpointAuthentication loginData, string requestBody, string endpointName)
        {
            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    HttpCommunicatorHelper.SetTokenAuthentication(client, AuthorizationHeaderPrefix + loginData.AccessToken);
                    result = ExecutePost(client, requestBody, loginData.ServiceUrl, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }




        /// <summary>
        /// Unauthenticated string POST; WebException handling and the return rules are the same as
        /// in the other Internal helpers.
        /// </summary>
        private static string InternalPost(string baseaddress, string requestBody, string endpointName)
        {
            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    result = ExecutePost(client, requestBody, baseaddress, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }

        /// <summary>
        /// Authorized string PUT; only the HTTP method differs from AuthorizedInternalPost.
        /// </summary>
        private static string AuthorizedInternalPut(RemoteServiceEndpointAuthentication loginData, string requestBody, string endpointName)
        {
            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    HttpCommunicatorHelper.SetTokenAuthentication(client, AuthorizationHeaderPrefix + loginData.AccessToken);
                    result = ExecutePut(client, requestBody, loginData.ServiceUrl, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }




        /// <summary>
        /// Unauthenticated string PUT against the given base address.
        /// </summary>
        private static string InternalPut(string baseaddress, string requestBody, string endpointName)
        {
            string result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    result = ExecutePut(client, requestBody, baseaddress, endpointName);
                }
                catch (WebException risex)
                {
                    HttpExceptionHelper.HandleWebException(risex);
                }
            }
            return result;
        }

        /// <summary>
        /// This function actually executes the Get request.
        /// </summary>
        /// <param name="client">Client instance with a predefined authentication value</param>
        /// <param name="baseAddress">URL base address for the API</param>
        /// <param name="endpointName">URI of the API to get data from</param>
        /// <returns>Body of the Get response</returns>
        private static string ExecuteGet(WebClient client, string baseAddress, string endpointName)
        {
            // DownloadData returns raw bytes, which are decoded as UTF-8 whatever charset the
            // server reports; string.Join with an empty separator simply concatenates the three
            // parts.
            return Encoding.UTF8.GetString(client.DownloadData(string.Join(string.Empty, baseAddress, ApiAddress, endpointName)));
        }

        /// <summary>
        /// This function actually executes the Post request.
        /// </summary>
        /// <param name="client">Client instance with a predefined authentication value</param>
        /// <param name="requestParams">NameValueCollection containing the Post request parameters</param>
        /// <param name="baseAddress">URL base address for the API</param>
        /// <param name="endpointName">URI of the API to modify data</param>
        /// <returns>Body of the Post response</returns>
        private static string ExecutePost(WebClient client, NameValueCollection requestParams, string baseAddress, string endpointName)
        {
            // UploadValues sends the collection form-encoded with the POST method and returns the
            // response bytes, which are decoded here as UTF-8.
            return Encoding.UTF8.GetString(client.UploadValues(baseAddress + ApiAddress + endpointName, POST, requestParams));
        }

        private static string ExecutePost(WebClient client, string requestParams, string baseAddress, string endpointName)
        {
            // UploadString sends the string with the given method and returns the response already
            // decoded by WebClient, so no explicit UTF-8 step is needed here.
            return client.UploadString(baseAddress + ApiAddress + endpointName, POST, requestParams);
        }

        /// <summary>
        /// This function actually executes the Put request.
        /// </summary>
        /// <param name="client">Client instance with a predefined authentication value</param>
        /// <param name="requestParams">NameValueCollection containing the Put request parameters</param>
        /// <param name="baseAddress">URL base address for the API</param>
        /// <param name="endpointName">URI of the API to modify data</param>
        /// <returns>Body of the Put response</returns>
        private static string ExecutePut(WebClient client, NameValueCollection requestParams, string baseAddress, string endpointName)
        {
            // PUT counterpart of the form-encoded POST above; the collection is sent form-encoded
            // and the response bytes are decoded as UTF-8.
            return Encoding.UTF8.GetString(client.UploadValues(baseAddress + ApiAddress + endpointName, PUT, requestParams));
        }

        private static string ExecutePut(WebClient client, string requestParams, string baseAddress, string endpointName)
        {
            // PUT counterpart of the string POST; both Internal PUT helpers send their body
            // through this overload.
            return client.UploadString(baseAddress + ApiAddress + endpointName, PUT, requestParams);
        }

    }
}
