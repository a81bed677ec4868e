/*
 * Shared string constants: four names for client information values and the namespace they belong
 * to, two address suffixes for the Windows and user-name authentication variants, and the two
 * endpoint configuration names for those same variants.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    public static class CONST
    {
        public const string RIAWEBSERVICE_CLIENT_VERSION_NAME = "ClientVersion";
        public const string RIAWEBSERVICE_CLIENT_PRODUCT_NAME = "ClientProductName";
        public const string RIAWEBSERVICE_CLIENT_APP_ID = "ClientAppId";
        public const string RIAWEBSERVICE_CLIENT_DOMAIN_ID = "ClientDomainId";

        public const string RIAWEBSERVICE_CLIENT_INFO_NAMESPACE =
            "Ixtevo.RiaFramework.RiaWebServiceClient";

        /// <summary>
        /// Both suffixes begin with a slash, so they read as path segments that follow a base
        /// address.
        /// </summary>
        public const string WINDOWS_AUTHENTICATION_SUFFIX = "/windowsAuthentication";
        public const string USER_NAME_AUTHENTICATION_SUFFIX = "/userNameAuthentication";

        /// <summary>
        /// Each endpoint name pairs with one of the suffixes above by authentication kind.
        /// </summary>
        public const string WS_HTTP_WITH_WINDOWS_AUTHENTICATION_ENDPOINT_NAME = "RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint";
        public const string WS_HTTP_WITH_USER_NAME_AUTHENTICATION_ENDPOINT_NAME = "RiaWebServiceWsHttpWithUserNameAuthenticationEndpoint";
    }
}
