/*
 * Turns a failed WebClient request into a thrown exception that carries a localization key or a
 * readable server message. HandleWebException chooses by WebException status; for protocol errors
 * it reads the response body and picks the error's form by shape and HTTP status code. Every path
 * of HandleWebException ends in a throw.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Transferdata;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Security;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Communication
{
    public static class HttpExceptionHelper
    {
        private const char LocalisationPrefix = '@';
        /// <summary>
        /// Keys are built as this prefix plus a name, e.g.
        /// "_MESSAGE_|RestApi_ServerException_NoResponse".
        /// </summary>
        private const string ExceptionLocalisationPrefix = "_MESSAGE_|RestApi_";

        private const string NoResponseExceptionKey = "ServerException_NoResponse";
        private const string GeneralExceptionKey = "ServerException_SomethingWentWrong";

        private const string TitleStartTag = "<title>";
        private const string TitleEndTag = "</title>";

        /// <summary>
        /// A ProtocolError whose response yields no exception, because its stream is null, its body
        /// is empty or a 400 carries no description, falls through to the generic message below.
        /// </summary>
        public static void HandleWebException(WebException we)
        {
            switch (we.Status)
            {
                case WebExceptionStatus.ConnectFailure:
                    {
                        throw new NoResponseExeption(ExceptionLocalisationPrefix + NoResponseExceptionKey, we.InnerException);
                    }

                case WebExceptionStatus.UnknownError:
                    {
                        throw new FaultException(we.Message);
                    }

                case WebExceptionStatus.ProtocolError:
                {
                    // ThrowExceptionFromResponse may return without throwing; the break then leads
                    // to the generic exception after the switch.
                    ThrowExceptionFromResponse(we);
                    break;
                }
            }

            // The inner exception is kept when one exists, so the underlying cause stays visible
            // under the generic message key.
            if (we.InnerException != null)
                throw new Exception(ExceptionLocalisationPrefix + GeneralExceptionKey, we.InnerException);

            throw new Exception(ExceptionLocalisationPrefix + GeneralExceptionKey);
        }

        /// <summary>
        /// The checks run in order: an HTML page first, then 409, then 400, then 500, and anything
        /// left is thrown with the raw body as its message.
        /// </summary>
        private static void ThrowExceptionFromResponse(WebException we)
        {
            HttpWebResponse response = (HttpWebResponse)we.Response;
            HttpStatusCode statusCode = response.StatusCode;
            var responseStream = response.GetResponseStream();
            if (responseStream == null)
                return;

            var responseErrorMessage = new StreamReader(responseStream).ReadToEnd();

            if (string.IsNullOrEmpty(responseErrorMessage))
                return;

            // HTML pages are checked before the status code, so an HTML error page is reported by
            // its title whatever its status.
            if (responseErrorMessage.StartsWith("<!DOCTYPE html>"))
                ThrowExceptionFromHtmlResponse(responseErrorMessage);

            if (statusCode == HttpStatusCode.Conflict)
                HandleConflict(RemoteConflictKind.EntityIsDeleted);

            if (statusCode == HttpStatusCode.BadRequest)
                HandleBadRequest(responseErrorMessage);

            if (statusCode == HttpStatusCode.InternalServerError)
                HandleInternalServerError(responseErrorMessage);

            throw new Exception(responseErrorMessage);
        }

        /// <summary>
        /// Takes the text between the lowercase title tags, e.g. "&lt;!DOCTYPE
        /// html&gt;&lt;html&gt;&lt;head&gt;&lt;title&gt;Service Unavailable&lt;/title&gt;" yields
        /// "Service Unavailable".
        /// </summary>
        private static void ThrowExceptionFromHtmlResponse(string responseErrorMessage)
        {
            int index = responseErrorMessage.IndexOf(TitleStartTag) + TitleStartTag.Length;
            int count = responseErrorMessage.IndexOf(TitleEndTag) - index;
            throw new Exception(responseErrorMessage.Substring(index, count));
        }

        /// <summary>
        /// Always uses MultiUserExceptionKind.EntityDeleted; the kind only changes the key, e.g.
        /// "_MESSAGE_|RestApi_RemoteConflictKind_ProjectDoesNotExist".
        /// </summary>
        private static void HandleConflict(RemoteConflictKind kind)
        {
            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted, ExceptionLocalisationPrefix + typeof(RemoteConflictKind).Name + "_" + kind.ToString());
        }

        private static void HandleInternalServerError(string responseErrorMessage)
        {
            ExceptionResponseData errorData = new ExceptionResponseData();
            // Default settings: the body's property names must match ExceptionResponseData's
            // names; Message and ExceptionMessage are joined without a separator.
            errorData = JsonConvert.DeserializeObject<ExceptionResponseData>(responseErrorMessage, new JsonSerializerSettings());
            throw new Exception(errorData.Message + errorData.ExceptionMessage);
        }

        private static void HandleBadRequest(string responseErrorMessage)
        {
            ErrorResponseData errorData = new ErrorResponseData();
            // The snake-case resolver maps JSON names such as "error_description" onto
            // ErrorDescription.
            errorData = JsonConvert.DeserializeObject<ErrorResponseData>(responseErrorMessage, new JsonSerializerSettings() { ContractResolver = new SnakeCaseContractResolver() });
            if (errorData.Error == "context_does_not_exist")
                HandleConflict(RemoteConflictKind.ProjectDoesNotExist);

            if (string.IsNullOrEmpty(errorData.ErrorDescription))
                return;

            // Splits on '@' and keeps the first non-empty part: "@Server_Exceptions_Communication"
            // yields that key, while "Invalid grant" (no '@') yields the whole text, and "@@"
            // yields null.
            string localizationKey = errorData.ErrorDescription.Split(LocalisationPrefix).FirstOrDefault(cur => !string.IsNullOrEmpty(cur));
            if (string.IsNullOrEmpty(localizationKey))
                throw new Exception(errorData.ErrorDescription);

            if(localizationKey == "Server_Exceptions_Communication")
                throw new CommunicationException(ExceptionLocalisationPrefix + localizationKey);

            if(localizationKey == "Server_Exceptions_SecurityNegotiation")
                throw new SecurityNegotiationException(ExceptionLocalisationPrefix + localizationKey);

            if(localizationKey == "Server_Exceptions_CommonLogon")
                throw new SecurityNegotiationException(ExceptionLocalisationPrefix + localizationKey);

            // Strips the key and every '@': "@Key@ details" leaves " details", which is thrown;
            // "Invalid grant" leaves "", so the full description is thrown below.
            string exceptionMessageWithoutLocalization = errorData.ErrorDescription.Replace(localizationKey, string.Empty).Replace(LocalisationPrefix.ToString(), string.Empty);
            if (!String.IsNullOrEmpty(exceptionMessageWithoutLocalization))
                throw new Exception(exceptionMessageWithoutLocalization);

            throw new Exception(errorData.ErrorDescription);
        }

        /// <summary>
        /// Callers need a project that also references its REST API configuration; either missing
        /// throws before any request is made.
        /// </summary>
        public static void CheckContextForNull(RemoteProject remoteProject)
        {
            if (remoteProject == null)
                throw new NullReferenceException("There was no given RemoteProject. The RestApi can´t handle a call without a context");

            if(remoteProject.ServiceAuthentication == null)
                throw new NullReferenceException("There was no given REST API configuration referenced by the RemoteProject.");
        }
    }
}
