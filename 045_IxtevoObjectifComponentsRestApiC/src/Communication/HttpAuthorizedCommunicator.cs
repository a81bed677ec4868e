/*
 * Sends authorized GET, POST and PUT requests through HttpCommunicatorBase and retries each failed
 * request once after logging in again. A first attempt that throws a WebException or JsonException
 * triggers Login, which posts the endpoint's login data to "login", stores the returned access
 * token on the authentication entity and saves that entity through the session. The request is
 * then repeated once, and an exception from that second attempt reaches the caller.
 * CurrentHttpStatusCode is static state shared by every caller and holds the last HTTP status read
 * by TryToReconnect.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Converter;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Transferdata;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Net;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Communication
{
    public static class HttpAuthorizedCommunicator
    {
        /// <summary>
        /// Set only when a WebException carries an HttpWebResponse, so it keeps its previous value
        /// after connection failures and JSON errors.
        /// </summary>
        public static HttpStatusCode CurrentHttpStatusCode;


        /// <summary>
        /// Handles the case where no RemoteProject is known: the login is made with an empty
        /// context id, and every WebException leads to a new login whatever its status code.
        /// </summary>
        public static object GetWithoutRemoteProject(RiaSession session, RemoteServiceEndpointAuthentication serviceAuthentication, string endpointname, Type resultType)
        {

            if (serviceAuthentication == null)
            {
                // A null authentication fails at once with an Exception that has no message,
                // before any request is made.
                throw new Exception();
            }
            var result = new ViewData();
            var loginAgain = false;
            try
            {
                // The "as" cast yields null when the response is not a ViewData, so callers can
                // receive null as well as a ViewData.
                result = HttpCommunicatorBase.AuthorizedGet(serviceAuthentication, endpointname, resultType) as ViewData;
            }
            catch (WebException)
            {
                // Login stores the new token on this same serviceAuthentication object, and the
                // retry below reads it from there.
                Login(session, serviceAuthentication, string.Empty);

                loginAgain = true;
            }
            catch (JsonException)
            {
                Login(session, serviceAuthentication, string.Empty);

                loginAgain = true;
            }
            // One retry only: if it throws again, the exception leaves this method.
            if (loginAgain)
            {
                result = HttpCommunicatorBase.AuthorizedGet(serviceAuthentication, endpointname, resultType) as ViewData;
            }
            return result;
        }

        /// <summary>
        /// GET with one retry. The context id for the new login is the project's RemoteProjectUuid,
        /// taken in TryToReconnect.
        /// </summary>
        public static object Get(RiaSession session, RemoteProject remoteProject, string endpointname, Type resultType)
        {
            HttpExceptionHelper.CheckContextForNull(remoteProject);
            var result = new ViewData();
            var serviceAuthentication = remoteProject.ServiceAuthentication;
            var loginAgain = false;
            try
            {

                result = HttpCommunicatorBase.AuthorizedGet(serviceAuthentication, endpointname, resultType) as ViewData;
            }
            catch (WebException we)
            {
                // TryToReconnect logs in again only for 401 and 500 responses, but the flag below
                // sets up the retry for any WebException.
                TryToReconnect(we, session, remoteProject);
                loginAgain = true;
            }
            catch (JsonException)
            {
                // A JsonException always causes a new login, because there is no status code to
                // inspect.
                TryToReconnect(session, remoteProject);
                loginAgain = true;
            }
            // The retry reuses the serviceAuthentication captured before the first call.
            if (loginAgain)
            {
                result = HttpCommunicatorBase.AuthorizedGet(serviceAuthentication, endpointname, resultType) as ViewData;
            }
            return result;
        }

        /// <summary>
        /// POST with the same single retry as Get. The same requestBody is sent on both attempts.
        /// </summary>
        public static object Post(RiaSession session, RemoteProject remoteProject, string requestBody, string endpointname, Type resultType)
        {
            HttpExceptionHelper.CheckContextForNull(remoteProject);
            var result = new ViewData();
            var serviceAuthentication = remoteProject.ServiceAuthentication;
            var loginAgain = false;
            try
            {
                result = HttpCommunicatorBase.AuthorizedPost(serviceAuthentication, requestBody, endpointname, resultType) as ViewData;
            }
            catch (WebException we)
            {
                TryToReconnect(we, session, remoteProject);
                loginAgain = true;
            }
            catch (JsonException)
            {
                TryToReconnect(session, remoteProject);
                loginAgain = true;
            }
            finally
            {
                // Because the retry is in a finally block, it also runs when TryToReconnect
                // throws, and an exception from the retry replaces that earlier one.
                if (loginAgain)
                {
                    result = HttpCommunicatorBase.AuthorizedPost(serviceAuthentication, requestBody, endpointname, resultType) as ViewData;
                }
            }
            return result;
        }

        /// <summary>
        /// PUT with the same single retry as Post, including the retry in the finally block.
        /// </summary>
        public static object Put(RiaSession session, RemoteProject remoteProject, string requestBody, string endpointname, Type resultType)
        {
            HttpExceptionHelper.CheckContextForNull(remoteProject);
            var result = new ViewData();
            var serviceAuthentication = remoteProject.ServiceAuthentication;
            var loginAgain = false;
            try
            {
                result = HttpCommunicatorBase.AuthorizedPut(serviceAuthentication, requestBody, endpointname, resultType) as ViewData;
            }
            catch (WebException we)
            {
                TryToReconnect(we, session, remoteProject);
                loginAgain = true;
            }
            catch (JsonException)
            {
                TryToReconnect(session, remoteProject);
                loginAgain = true;
            }
            finally
            {
                if (loginAgain)
                {
                    result = HttpCommunicatorBase.AuthorizedPut(serviceAuthentication, requestBody, endpointname, resultType) as ViewData;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends a PUT with an empty body to "context/project/{uuid}" for the project. There is no
        /// retry, and the raw result is returned without a ViewData cast.
        /// </summary>
        public static object SetContext(RemoteProject contextProject)
        {
            return HttpCommunicatorBase.AuthorizedPut(contextProject.ServiceAuthentication, "", $"context/project/{contextProject.RemoteProjectUuid}");
        }

        /// <summary>
        /// Logs in again only when the response status is 401 Unauthorized or 500
        /// InternalServerError. Any other status is recorded in CurrentHttpStatusCode and the
        /// method returns without a login.
        /// </summary>
        public static void TryToReconnect(WebException we, RiaSession session, RemoteProject remoteProject)
        {
            // Returns without a new login when the exception carries no HTTP response, for
            // example a connection failure.
            var response = we.Response as HttpWebResponse;
            if (response == null)
            {
                return;
            }
            CurrentHttpStatusCode = response.StatusCode;
            if (CurrentHttpStatusCode == HttpStatusCode.Unauthorized)
            {
                TryToReconnect(session, remoteProject);
            }
            if (CurrentHttpStatusCode == HttpStatusCode.InternalServerError)
            {
                TryToReconnect(session, remoteProject);
            }
        }

        /// <summary>
        /// Logs in with the project's authentication and passes the project UUID as the context id.
        /// </summary>
        public static void TryToReconnect(RiaSession session, RemoteProject remoteProject)
        {
            Login(session, remoteProject.ServiceAuthentication, remoteProject.RemoteProjectUuid.ToString());
        }

        /// <summary>
        /// Posts URL-encoded login data, built from the authentication and context id, to the
        /// "login" endpoint under ServiceUrl.
        /// </summary>
        public static object Login(RiaSession session, RemoteServiceEndpointAuthentication endpointAuthentication, string context_id)
        {
            var loginBody = HttpCommunicatorHelper.FillBodyWithLoginData(endpointAuthentication, context_id);
            var resultType = typeof(RemoteServiceEndpointAuthenticationTransferData);
            var settings = HttpCommunicatorBase.DefaultSettings;
            // The login response is read with SnakeCaseContractResolver set on the settings object
            // obtained from DefaultSettings.
            settings.ContractResolver = new SnakeCaseContractResolver();
            var result = HttpCommunicatorBase.PostUrlEncoded(endpointAuthentication.ServiceUrl, loginBody, "login", resultType, settings) as RemoteServiceEndpointAuthenticationTransferData;
            // The token is set before SaveOrUpdate so that the saved entity already holds the new
            // token.
            endpointAuthentication.AccessToken = result.AccessToken;
            session.SaveOrUpdate(endpointAuthentication);
            return result;
        }

        /// <summary>
        /// Sends the same login request using dialog data with no context id. It neither stores the
        /// token nor touches the session, and returns the transfer data, or null when the response
        /// is not of that type.
        /// </summary>
        public static object TryLogin(RiaSession session, RemoteServiceEndpointAuthenticationDialogData endpointAuthentication)
        {
            var loginBody = HttpCommunicatorHelper.FillBodyWithLoginData(endpointAuthentication);
            var resultType = typeof(RemoteServiceEndpointAuthenticationTransferData);
            var settings = HttpCommunicatorBase.DefaultSettings;
            settings.ContractResolver = new SnakeCaseContractResolver();
            var result = HttpCommunicatorBase.PostUrlEncoded(endpointAuthentication.ServiceUrl, loginBody, "login", resultType, settings) as RemoteServiceEndpointAuthenticationTransferData;
            return result;
        }
    }
}
