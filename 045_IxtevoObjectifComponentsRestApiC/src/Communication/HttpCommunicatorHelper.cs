/*
 * Builds the form fields for a password-grant login request and attaches a token to a WebClient.
 * One login builder decrypts a stored client secret and can add a project context; the other
 * copies dialog values unchanged.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Communication
{
    public static class HttpCommunicatorHelper
    {
        public static Dictionary<string, string> FillBodyWithLoginData(RemoteServiceEndpointAuthentication endpointAuthentication, string context_id)
        {
            var requestBody = new Dictionary<string, string>();
            string decryptedClientSecret;

            try
            {
                // Decrypts the stored secret; any failure is replaced by a localized message key
                // that carries the authentication's Name, and the original exception is dropped.
                decryptedClientSecret = RemoteServiceEndpointAuthenticationDialogDataService.DecryptData(endpointAuthentication.ClientSecret);
            }
            catch (Exception)
            {
                throw new Exception(string.Format("_MESSAGE_|RestApiService_FailedToDecryptPassword|{0}", endpointAuthentication.Name));
            }

            requestBody.Add("username", endpointAuthentication.ClientId);
            requestBody.Add("password", decryptedClientSecret);
            requestBody.Add("endpoint", endpointAuthentication.ServiceEndpointUrl);
            // A fixed grant type: the server receives username and password directly rather than a
            // refresh token.
            requestBody.Add("grant_type", "password");
            // The project context field is sent only when an id is given; null or empty leaves it
            // out.
            if (!string.IsNullOrEmpty(context_id))
                requestBody.Add("context_project", context_id);

            return requestBody;
        }

        /// <summary>
        /// The dialog variant sends ClientSecret unchanged, without decryption, and never adds a
        /// project context.
        /// </summary>
        public static Dictionary<string, string> FillBodyWithLoginData(RemoteServiceEndpointAuthenticationDialogData endpointAuthentication)
        {
            return new Dictionary<string, string>
            {
                {"username", endpointAuthentication.ClientId},
                {"password", endpointAuthentication.ClientSecret},
                {"endpoint", endpointAuthentication.ServiceEndpointUrl},
                {"grant_type", "password"},
            };
        }

        /// <summary>
        /// Adds the Authorization header as given, so the caller has to include the scheme prefix,
        /// as HttpCommunicatorBase does with "bearer ".
        /// </summary>
        public static void SetTokenAuthentication(WebClient webClient, string token)
        {
            webClient.Headers.Add(HttpRequestHeader.Authorization, token);
        }
    }
}
