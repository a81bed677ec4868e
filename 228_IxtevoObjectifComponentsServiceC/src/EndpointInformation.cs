/*
 * Holds one service's endpoint, licensing, mail and extension settings as public fields, plus two
 * static helpers that protect and unprotect strings with Windows DPAPI at machine scope. Because
 * the class has [DataContract], DataContractSerializer writes only the [DataMember] members.
 * IsLocalServer has no such attribute, so it is left out there, but [Serializable] binary
 * serialization still carries it. EncryptData produces the Base64 form stored in
 * EncryptedMailAccountPassword, and DecryptData reverses it using the same entropy and scope.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    [DataContract]
    [Serializable]
    public class EndpointInformation
    {
        /// <summary>
        /// Extra entropy mixed into both Protect and Unprotect; the bytes must match exactly, so
        /// changing this constant makes every previously stored password undecryptable.
        /// </summary>
        private const string ENTROPY_VALUE = "ProductlineMailAccountPw";

        [DataMember]
        public string BaseAddress;

        [DataMember]
        public bool IsSignalRServerUsingHttps;

        [DataMember]
        public string SignalRCertificateThumbprint;

        [DataMember]
        public bool IsSignalRServerEnabled;

        [DataMember]
        public string SignalRAddress;

        [DataMember]
        public long MessengerAutomaticRefreshTimeInSeconds;

        [DataMember]
        public bool MessengerShowOnlineStatus;

        [DataMember]
        public bool AreCollaborationFeaturesDisabled;

        [DataMember]
        public string ServiceIdentifier;

        [DataMember]
        public string WebServiceUrl { get; set; }

        [DataMember]
        public string ConnectionString;

        [DataMember]
        public bool HasWindowsAuthenticationEndpoint;

        [DataMember]
        public bool HasUserNameAuthenticationEndpoint;

        [DataMember]
        public string ServicePrincipalName;

        [DataMember]
        public string StoreLocation;

        [DataMember]
        public string StoreName;

        [DataMember]
        public string FindValue;

        [DataMember]
        public string X509FindType;

        [DataMember]
        public string WebRTCStoreLocation;

        [DataMember]
        public string WebRTCStoreName;

        [DataMember]
        public string WebRTCFindValue;

        [DataMember]
        public string WebRTCX509FindType;

        [DataMember]
        public bool AutoStart;

        [DataMember]
        public bool PublishToWebService;

        [DataMember]
        public uint CountClientsAllowed;

        [DataMember]
        public int? AllowedNumberOfAllocatedTotalClientLicenses;

        [DataMember]
        public int? AllowedNumberOfAllocatedFloatingClientLicenses;

        [DataMember]
        public int? AllowedNumberOfAllocatedNamedUserClientLicenses;

        [DataMember]
        public int? FilePreviewMaxPages;

        [DataMember]
        public string ServiceLanguage;

        [DataMember]
        public string ServiceMode;

        [DataMember]       
        public int RunTaskManagerInterval;

        [DataMember]
        public string MailServer;

        [DataMember]
        public int MailServerPort;

        [DataMember]
        public bool EnableSslForMailServer;

        [DataMember]
        public bool MailServerNeedsAuthentication;

        [DataMember]
        public string MailAccount;

        [DataMember]
        public string EncryptedMailAccountPassword;

        [DataMember]
        public string SenderName;

        [DataMember]
        public string SenderMailAdress;

        [DataMember]
        public bool UserPersonalizedSender;

        [DataMember]
        public string MailFooterLogoFileName;

        [DataMember] 
        public bool IsExtensionServerEnabled;

        [DataMember]
        public string ExtensionServerUrl;

        [DataMember]
        public int ExtensionServerPort;

        [DataMember]
        public bool IsWebRTCServerEnabled;

        [DataMember]
        public string WebRTCServerUrl;

        [DataMember]
        public int WebRTCServerPort;

        /// <summary>
        /// Not a [DataMember], so a data-contract round trip always leaves it at false.
        /// </summary>
        public bool IsLocalServer;

        /// <summary>
        /// Null or empty input returns an empty string instead of a protected blob, which
        /// DecryptData's own empty check turns back into an empty string.
        /// </summary>
        public static string EncryptData(string stringToEncrypt)
        {
            if (string.IsNullOrEmpty(stringToEncrypt))
            {
                return string.Empty;
            }

            // UTF-16 via Encoding.Unicode; DecryptData must decode with the same encoding or the
            // text comes back garbled.
            var bytesToBeEncrypted = Encoding.Unicode.GetBytes(stringToEncrypt);
            var aditionalEntropyBytes = Encoding.Unicode.GetBytes(ENTROPY_VALUE);
            // LocalMachine scope: any account on the same machine can unprotect the result, but
            // another machine cannot.
            var scope = DataProtectionScope.LocalMachine;

            // Base64 makes the binary DPAPI blob storable as text in a configuration file.
            var encryptedStringAsBase64 = Convert.ToBase64String(ProtectedData.Protect(bytesToBeEncrypted, aditionalEntropyBytes, scope));
            return encryptedStringAsBase64;
        }

        /// <summary>
        /// Reverses EncryptData in three steps: Base64 decode, unprotect with the same entropy and
        /// scope, then UTF-16 decode. Null or empty input gives an empty string. Any failure gives
        /// null, for example bad Base64, data protected on another machine, or altered data.
        /// Callers therefore have to tell an empty result apart from null.
        /// </summary>
        public static string DecryptData(string stringToDecrypt)
        {
            try
            {
                if (string.IsNullOrEmpty(stringToDecrypt))
                {
                    return string.Empty;
                }

                var bytesToBeDecrypted = Convert.FromBase64String(stringToDecrypt);
                var aditionalEntropyBytes = Encoding.Unicode.GetBytes(ENTROPY_VALUE);
                var scope = DataProtectionScope.LocalMachine;
                var decryptedBytes = ProtectedData.Unprotect(bytesToBeDecrypted, aditionalEntropyBytes, scope);
                var decryptedString = Encoding.Unicode.GetString(decryptedBytes);

                return decryptedString;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
