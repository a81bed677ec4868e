/*
 * Holds the server address, user name, secret and authorization kind of a Jira connection, and
 * turns them into HTTP Authorization values. The constructor makes sure the server address ends
 * with a slash. For Basic, the user and secret are joined as user:secret, then UTF-8 encoded and
 * Base64 encoded. For Bearer, the secret itself is used. The secret leaves its SecureString only
 * while one of these values is built, and any kind other than Basic or Bearer makes the three
 * public methods throw.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication
{
    internal class JiraConnection
    {
        internal string ServerUrl { get; private set; }
        internal string User { get; private set; }
        internal SecureString Password { get; private set; }
        public JiraAuthorizationKind AuthorizationKind { get; private set; }

        internal JiraConnection(string serverUrl, string user, SecureString password, JiraAuthorizationKind authorizationKind)
        {
            ServerUrl = serverUrl;
            if (!ServerUrl.EndsWith("/"))
            {
                ServerUrl += "/";
            }
            User = user;
            Password = password;
            AuthorizationKind = authorizationKind;
        }

        /// <summary>
        /// Copies the secret into an unmanaged BSTR, reads it back as a managed string and frees
        /// the BSTR in finally, so the unmanaged copy is released even if the read fails; null
        /// input returns null.
        /// </summary>
        private static string GetStringFromSecureString(SecureString secureText)
        {
            if (secureText == null) return null;
            IntPtr intPtr = Marshal.SecureStringToBSTR(secureText);
            try
            {
                return Marshal.PtrToStringBSTR(intPtr);
            }
            finally
            {
                Marshal.FreeBSTR(intPtr);
            }
        }

        public string GetAuthorizationKind()
        {
            switch (AuthorizationKind)
            {
                case JiraAuthorizationKind.Basic:
                    return "Basic";
                case JiraAuthorizationKind.Bearer:
                    return "Bearer";
                default:
                    throw new Exception("Authorization for Jira Connection is not valid.");
            }
        }

        /// <summary>
        /// Returns only the credential part, without the scheme name that
        /// GetAuthorizationWithCredentials puts in front.
        /// </summary>
        public string GetEncodedCredentials()
        {
            switch (AuthorizationKind)
            {
                case JiraAuthorizationKind.Basic:
                    return GetEncodedBasicCredentials();
                case JiraAuthorizationKind.Bearer:
                    return GetEncodedBearerCredentials();
                default:
                    throw new Exception("Authorization for Jira Connection is not valid.");
            }
        }

        /// <summary>
        /// For user a with secret b, the Basic branch gives "Basic YTpi", which is the Base64 of
        /// a:b.
        /// </summary>
        public string GetAuthorizationWithCredentials()
        {
            switch (AuthorizationKind)
            {
                case JiraAuthorizationKind.Basic:
                    return $"Basic {GetEncodedBasicCredentials()}";
                case JiraAuthorizationKind.Bearer:
                    return $"Bearer {GetEncodedBearerCredentials()}";
                default:
                    throw new Exception("Authorization for Jira Connection is not valid.");
            }
        }

        private string GetEncodedBasicCredentials()
        {
            // A null Password makes the helper return null, which interpolates as empty text, so
            // user: is what gets encoded.
            return GetEncodedCredentials($"{User}:{GetStringFromSecureString(Password)}");
        }

        private string GetEncodedBearerCredentials()
        {
            return GetStringFromSecureString(Password);
        }

        private string GetEncodedCredentials(string credentials)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
        }
    }
}
