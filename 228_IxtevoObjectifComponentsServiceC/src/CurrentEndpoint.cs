/*
 * Loads one endpoint configuration from the running AppDomain's own configuration file and exposes
 * its values as static read-only properties. The load happens once, in the static constructor, on
 * first use of the class or on a call to Init. If the load throws, the exception is swallowed and
 * CurrentEndpointInformation stays null. Each getter reads straight through that reference at call
 * time with no null check and no caching. The WebRTC certificate-store fields and IsLocalServer of
 * EndpointInformation have no pass-through property here.
 */
using System;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    public static class CurrentEndpoint
    {
        /// <summary>
        /// The setter is public, so other code can swap the instance; every property below reads
        /// this reference on each call, so a replacement is seen at once.
        /// </summary>
        public static EndpointInformation CurrentEndpointInformation { get; set; }

        /// <summary>
        /// Runs once per AppDomain, before the first access to any member of this class.
        /// </summary>
        static CurrentEndpoint()
        {
            try
            {
                // GetWebServiceConfiguration yields null when the file name has no name part or
                // the XML cannot be read; those XML errors are traced and not rethrown. A missing
                // or unreadable file makes the FileStream constructor throw, and that exception
                // lands in the empty catch below.
                CurrentEndpointInformation = EndpointInformationService.GetWebServiceConfiguration(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// The body is empty on purpose: calling it only forces the static constructor to run, so
        /// the configuration loads at a chosen moment rather than on the first property read.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// This getter and every one below it dereference CurrentEndpointInformation directly, so
        /// they only work after a successful load or after a non-null assignment to the setter.
        /// </summary>
        public static string BaseAddress
        {
            get { return CurrentEndpointInformation.BaseAddress; }
        }

        public static string SignalRAddress
        {
            get { return CurrentEndpointInformation.SignalRAddress; }
        }

        public static long MessengerAutomaticRefreshTimeInSeconds
        {
            get { return CurrentEndpointInformation.MessengerAutomaticRefreshTimeInSeconds; }
        }

        public static bool MessengerShowOnlineStatus
        {
            get { return CurrentEndpointInformation.MessengerShowOnlineStatus; }
        }

        public static bool AreCollaborationFeaturesDisabled
        {
            get { return CurrentEndpointInformation.AreCollaborationFeaturesDisabled; }
        }

        public static bool IsSignalRServerEnabled
        {
            get { return CurrentEndpointInformation.IsSignalRServerEnabled; }
        }

        public static bool IsSignalRServerUsingHttps
        {
            get { return CurrentEndpointInformation.IsSignalRServerUsingHttps; }
        }

        public static string SignalRCertificateThumbprint
        {
            get { return CurrentEndpointInformation.SignalRCertificateThumbprint; }
        }

        public static bool IsWebRTCServerEnabled
        {
            get { return CurrentEndpointInformation.IsWebRTCServerEnabled; }
        }

        public static string WebRTCServerUrl
        {
            get { return CurrentEndpointInformation.WebRTCServerUrl; }
        }

        public static int WebRTCServerPort
        {
            get { return CurrentEndpointInformation.WebRTCServerPort; }
        }

        public static string ServiceIdentifier
        {
            get { return CurrentEndpointInformation.ServiceIdentifier; }
        }

        public static string ConnectionString
        {
            get { return CurrentEndpointInformation.ConnectionString; }
        }

        public static bool HasWindowsAuthenticationEndpoint
        {
            get { return CurrentEndpointInformation.HasWindowsAuthenticationEndpoint; }
        }

        public static bool HasUserNameAuthenticationEndpoint
        {
            get { return CurrentEndpointInformation.HasUserNameAuthenticationEndpoint; }
        }

        public static string ServicePrincipalName
        {
            get { return CurrentEndpointInformation.ServicePrincipalName; }
        }

        public static string StoreLocation
        {
            get { return CurrentEndpointInformation.StoreLocation; }
        }

        public static string StoreName
        {
            get { return CurrentEndpointInformation.StoreName; }
        }

        public static string FindValue
        {
            get { return CurrentEndpointInformation.FindValue; }
        }

        public static string X509FindType
        {
            get { return CurrentEndpointInformation.X509FindType; }
        }

        public static bool AutoStart
        {
            get { return CurrentEndpointInformation.AutoStart; }
        }

        public static bool PublishToWebService
        {
            get { return CurrentEndpointInformation.PublishToWebService; }
        }

        /// <summary>
        /// Unsigned, so a negative count cannot be represented here.
        /// </summary>
        public static uint CountClientsAllowed
        {
            get { return CurrentEndpointInformation.CountClientsAllowed; }
        }

        /// <summary>
        /// Nullable, and null is passed through unchanged; callers must treat null as "no value
        /// configured" rather than zero.
        /// </summary>
        public static int? AllowedNumberOfAllocatedTotalClientLicenses
        {
            get { return CurrentEndpointInformation.AllowedNumberOfAllocatedTotalClientLicenses; }
        }

        public static int? AllowedNumberOfAllocatedFloatingClientLicenses
        {
            get { return CurrentEndpointInformation.AllowedNumberOfAllocatedFloatingClientLicenses; }
        }

        public static int? AllowedNumberOfAllocatedNamedUserClientLicenses
        {
            get { return CurrentEndpointInformation.AllowedNumberOfAllocatedNamedUserClientLicenses; }
        }

        public static int? FilePreviewMaxPages
        {
            get { return CurrentEndpointInformation.FilePreviewMaxPages; }
        }

        public static string ServiceLanguage
        {
            get { return CurrentEndpointInformation.ServiceLanguage; }
        }

        public static string ServiceMode
        {
            get { return CurrentEndpointInformation.ServiceMode; }
        }

        public static string WebServiceUrl
        {
            get { return CurrentEndpointInformation.WebServiceUrl; }
        }

        public static int RunTaskManagerInterval
        {
            get { return CurrentEndpointInformation.RunTaskManagerInterval; }
        }

        public static string MailServer
        {
            get { return CurrentEndpointInformation.MailServer; }
        }

        public static int MailServerPort
        {
            get { return CurrentEndpointInformation.MailServerPort; }
        }

        public static bool EnableSslForMailServer
        {
            get { return CurrentEndpointInformation.EnableSslForMailServer; }
        }

        public static bool MailServerNeedsAuthentication
        {
            get { return CurrentEndpointInformation.MailServerNeedsAuthentication; }
        }

        public static string MailAccount
        {
            get { return CurrentEndpointInformation.MailAccount; }
        }

        /// <summary>
        /// Returns the stored Base64 text unchanged; EndpointInformation.DecryptData turns it into
        /// the plain password, or into null when it cannot be unprotected on this machine.
        /// </summary>
        public static string EncryptedMailAccountPassword
        {
            get { return CurrentEndpointInformation.EncryptedMailAccountPassword; }
        }

        public static string SenderName
        {
            get { return CurrentEndpointInformation.SenderName; }
        }

        public static string SenderMailAdress
        {
            get { return CurrentEndpointInformation.SenderMailAdress; }
        }

        public static bool UserPersonalizedSender
        {
            get { return CurrentEndpointInformation.UserPersonalizedSender; }
        }

        public static string MailFooterLogoFileName
        {
            get { return CurrentEndpointInformation.MailFooterLogoFileName; }
        }

        public static bool IsExtensionServerEnabled
        {
            get { return CurrentEndpointInformation.IsExtensionServerEnabled; }
        }

        public static string ExtensionServerUrl
        {
            get { return CurrentEndpointInformation.ExtensionServerUrl; }
        }

        /// <summary>
        /// Plain int copied from the loaded object; an absent setting arrives as whatever value
        /// ServiceConfigFileReader left, 0 by default.
        /// </summary>
        public static int ExtensionServerPort
        {
            get { return CurrentEndpointInformation.ExtensionServerPort; }
        }
    }
}
