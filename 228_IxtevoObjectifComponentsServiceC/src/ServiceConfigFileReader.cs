/*
 * Reads a service's XML config document into one EndpointInformation object: the NHibernate
 * connection string, the first base address, which of the two authentication endpoints exist, the
 * service principal name, the certificate lookup settings and a long list of appSettings keys.
 * GetWebServiceConfiguration runs one XPath query per section against the same document and fills
 * the object field by field, using IsConnectionStringProperty and IsAddBaseAddressNode to pick the
 * right child nodes. A section that is absent leaves its fields at whatever EndpointInformation
 * starts with. Defaults come in two layers: inside the switch when a key has no value attribute,
 * and after the loop when a value is still empty, zero or negative.
 */
using System;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    /// <summary>
    /// Provides functionality for reading <see cref="EndpointInformation"/> from a service config file.
    /// </summary>
    public static class ServiceConfigFileReader
    {
        #region Constants
        // Resource name constants. Note that ServiceTemplate.config needs to be set as an embedded resource for the resource name to work.
        public const string SERVICE_TEMPLATE_APP_CONFIG_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceTemplateApp.config";
        /// <summary>
        /// Names of embedded config resources, written in the same dotted form as the one above.
        /// </summary>
        public const string SERVICE_TEMPLATE_WINDOWS_IDENTIFICATION_ONLY_APP_CONFIG_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceTemplateAppWindowIdentificationOnly.config";

        // XPath expression constants
        public const string NHIBERNATE_PROPERTIES_XPATH_EXPRESSION = @"/configuration/nh:hibernate-configuration/nh:session-factory";
        /// <summary>
        /// The namespace URI bound to the "nh" prefix. The NHibernate section declares it as its
        /// own default namespace, so its elements can only be matched through a prefix mapped to
        /// this URI.
        /// </summary>
        public const string NHIBERNATE_NAMESPACE = "urn:nhibernate-configuration-2.2";
        /// <summary>
        /// This and the other system.serviceModel expressions use no prefix, so they match only
        /// elements in no namespace. Each one selects a single service, endpoint, binding or
        /// behavior by its exact name attribute.
        /// </summary>
        public const string BASE_ADDRESSES_XPATH_EXPRESSION = @"/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/host/baseAddresses";
        /// <summary>
        /// Selects the appSettings section whose add elements feed the big switch in
        /// GetWebServiceConfiguration.
        /// </summary>
        public const string APP_SETTINGS_ELEMENT_EXPRESSION = @"/configuration/appSettings";
        public const string SERVICE_ELEMENT_EXPRESSION = @"/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']";
        /// <summary>
        /// The two endpoint expressions are used only to test whether an endpoint exists. The
        /// element's attributes are never read.
        /// </summary>
        public const string WINDOWS_AUTH_ENDPOINT_EXPRESSION = @"/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/endpoint[@name='RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint']";
        public const string USERNAME_PASSWORD_AUTH_ENDPOINT_EXPRESSION = @"/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/endpoint[@name='RiaWebServiceWsHttpWithUserNameAuthenticationEndpoint']";
        public const string WINDOWS_AUTH_SPN_EXPRESSION = @"/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/endpoint[@name='RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint']/identity/servicePrincipalName";
        public const string BINDING_ELEMENT_EXPRESSION = @"/configuration/system.serviceModel/bindings/wsHttpBinding";
        public const string WINDOWS_AUTH_BINDING_EXPRESSION = @"/configuration/system.serviceModel/bindings/wsHttpBinding/binding[@name='wsHttpWithWindowsAuthenticationBinding']";
        public const string USERNAME_PASSWORD_AUTH_BINDING_EXPRESSION = @"/configuration/system.serviceModel/bindings/wsHttpBinding/binding[@name='wsHttpWithUserNameAuthenticationBinding']";
        /// <summary>
        /// Points to the serviceCredentials of the behavior with exactly this name. A behavior
        /// under any other name is not found.
        /// </summary>
        public const string SERVICE_CREDENTIALS_ELEMENT_EXPRESSION = @"/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials";
        public const string USERNAME_AUTH_SERVICE_CREDENTIALS_ELEMENT_EXPRESSION = @"/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials/userNameAuthentication";
        public const string USERNAME_CERTIFICATE_SERVICE_CREDENTIALS_ELEMENT_EXPRESSION = @"/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials/serviceCertificate";

        // Resource name constants, these are referring to embedded config template resources in this assembly.
        public const string SERVICE_CONFIG_TEMPLATE_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.ServiceConfigTemplate.xml";
        public const string WINDOWS_AUTHENTICATION_ENDPOINT_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.WindowsAuthenticationEndpoint.xml";
        public const string WINDOWS_AUTHENTICATION_BINDING_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.WindowsAuthenticationBinding.xml";
        public const string USERNAME_AUTHENTICATION_ENDPOINT_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.UserNameAuthenticationEndpoint.xml";
        public const string USERNAME_AUTHENTICATION_BINDING_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.UserNameAuthenticationBinding.xml";
        public const string USERNAME_SERVICE_CREDENTIAL_RESOURCE = "Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.UserNameAuthenticationServiceCredentials.xml";
        #endregion

        /// <summary>
        /// Reads web service-related configuration from a config file and returns an instance of <see cref="EndpointInformation"/>.
        /// </summary>
        /// <returns>The endpoint information.</returns>
        /// <param name="configFileDocument">The config file document.</param>
        public static EndpointInformation GetWebServiceConfiguration(XmlDocument configFileDocument)
        {
            // The result object is created before the argument check. A null document therefore
            // still throws and returns nothing.
            var endpointInformation = new EndpointInformation();

            if (configFileDocument == null)
                throw new ArgumentNullException("configFileDocument");

            // The namespace manager is built on the document's own NameTable, so the names it adds
            // are matched against the same atomized strings as the document.
            var nameSpaceManager = new XmlNamespaceManager(configFileDocument.NameTable);

            // Without this mapping the nh-prefixed XPath below would throw for an undefined
            // prefix.
            nameSpaceManager.AddNamespace("nh", NHIBERNATE_NAMESPACE);

            // Only this query gets the namespace manager, because it is the only expression that
            // uses a prefix.
            var nhibernatePropertiesElement = (XmlElement)configFileDocument.SelectSingleNode(NHIBERNATE_PROPERTIES_XPATH_EXPRESSION
                                                                                             , nameSpaceManager);

            if (nhibernatePropertiesElement != null)
            {
                // The search takes the first property element whose name attribute is
                // connection.connection_string. Later duplicates are ignored.
                var connectionStringProperty = nhibernatePropertiesElement
                    .GetElementsByTagName("property")
                    .OfType<XmlNode>()
                    .FirstOrDefault(IsConnectionStringProperty);

                // When the session-factory section exists but has no such property, the result is
                // an empty string. When the whole section is missing, ConnectionString is not
                // touched at all.
                endpointInformation.ConnectionString = connectionStringProperty != null ? connectionStringProperty.InnerText : string.Empty;
            }

            var baseAdressesElement = (XmlElement)configFileDocument.SelectSingleNode(BASE_ADDRESSES_XPATH_EXPRESSION);

            if (baseAdressesElement != null)
            {
                // Among the add elements, only the first one that carries a baseAddress attribute
                // is used. For example, with two add entries holding http and https addresses,
                // only the first one in document order becomes BaseAddress.
                var addBaseAddressNode = baseAdressesElement
                    .GetElementsByTagName("add")
                    .OfType<XmlNode>()
                    .FirstOrDefault(IsAddBaseAddressNode);

                if (addBaseAddressNode != null && addBaseAddressNode.Attributes != null)
                {
                    // The IsAddBaseAddressNode filter has already ensured that this attribute
                    // exists, so GetNamedItem does not return null here.
                    var baseAddressAttribute = addBaseAddressNode.Attributes.GetNamedItem("baseAddress");
                    endpointInformation.BaseAddress = baseAddressAttribute.Value;
                }
            }

            var windowsAuthenticationEndpointElement = (XmlElement)configFileDocument.SelectSingleNode(WINDOWS_AUTH_ENDPOINT_EXPRESSION);

            // Presence of the element alone decides this flag. An endpoint element with no
            // attributes still counts.
            endpointInformation.HasWindowsAuthenticationEndpoint = windowsAuthenticationEndpointElement != null;

            if (windowsAuthenticationEndpointElement != null)
            {
                // The SPN is looked up only when the Windows endpoint exists. Otherwise
                // ServicePrincipalName keeps its initial value.
                var riaServiceSpnElement = (XmlElement)configFileDocument.SelectSingleNode(WINDOWS_AUTH_SPN_EXPRESSION);

                // GetAttribute returns an empty string when the identity element has no value
                // attribute.
                if (riaServiceSpnElement != null)
                    endpointInformation.ServicePrincipalName = riaServiceSpnElement.GetAttribute("value");
            }

            var usernamePasswordAuthEndpointElement = (XmlElement)configFileDocument.SelectSingleNode(USERNAME_PASSWORD_AUTH_ENDPOINT_EXPRESSION);

            endpointInformation.HasUserNameAuthenticationEndpoint = usernamePasswordAuthEndpointElement != null;

            // Get certificate settings for the "username password over message" to be able to validate the client's username/password credentials.
            // Note that these settings are not the same as the ones used when the service is communicating with this service agent.
            var serviceCertificateElement = (XmlElement)configFileDocument.SelectSingleNode(USERNAME_CERTIFICATE_SERVICE_CREDENTIALS_ELEMENT_EXPRESSION);

            if (serviceCertificateElement != null)
            {
                // GetAttribute gives an empty string for each missing attribute, so a partly
                // filled serviceCertificate element yields empty strings rather than nulls.
                endpointInformation.FindValue = serviceCertificateElement.GetAttribute("findValue");
                endpointInformation.StoreLocation = serviceCertificateElement.GetAttribute("storeLocation");
                endpointInformation.StoreName = serviceCertificateElement.GetAttribute("storeName");
                endpointInformation.X509FindType = serviceCertificateElement.GetAttribute("x509FindType");
            }

	        // -1 marks "not configured". A key without a valid number leaves this value in place,
	        // and the check after the loop turns any negative value into 60. That check runs only
	        // when appSettings exists, so a config without appSettings returns -1.
	        endpointInformation.MessengerAutomaticRefreshTimeInSeconds = -1;
	        // This default holds unless the MessengerShowOnlineStatus key has a value other than
	        // exactly "True".
	        endpointInformation.MessengerShowOnlineStatus = true;

            var fixedConfigurationSettings = (XmlElement)configFileDocument.SelectSingleNode(APP_SETTINGS_ELEMENT_EXPRESSION);

            if (fixedConfigurationSettings != null)
            {
                // Entries whose node or attribute collection is null are filtered out, so the loop
                // body can read Attributes without a null check.
                foreach (var node in fixedConfigurationSettings.GetElementsByTagName("add")
                                                               .Cast<XmlNode>()
                                                               .Where(node => node != null && node.Attributes != null))
                {
                    // Attribute names are compared case-sensitively, so "Key" or "KEY" is skipped
                    // and the entry is ignored by the continue below.
                    var keyAttribute = node.Attributes
                                           .Cast<XmlAttribute>()
                                           .FirstOrDefault(a => a.Name == "key");

                    if (keyAttribute == null)
                        continue;

                    var valueAttribute = node.Attributes
                                             .Cast<XmlAttribute>()
                                             .FirstOrDefault(a => a.Name == "value");

                    // Keys are matched case-sensitively and unknown keys are ignored. When a key
                    // appears twice, the later entry overwrites the earlier one, except for the
                    // numeric cases that keep the old value when the new one does not parse.
                    switch (keyAttribute.Value)
                    {
                        case "PublishToWebService":
                            // Boolean keys compare against "True" exactly, so "true" or "1" give
                            // false. A missing value attribute also gives false.
                            endpointInformation.PublishToWebService = valueAttribute != null && valueAttribute.Value == "True";
                            break;
                        case "Autostart":
                            endpointInformation.AutoStart = valueAttribute != null && valueAttribute.Value == "True";
                            break;
                        case "ServiceMode":
                            // A missing value gives "Default". An empty value stays empty here and
                            // is replaced by "Default" after the loop.
                            endpointInformation.ServiceMode = valueAttribute != null ? valueAttribute.Value : "Default";
                            break;
                        case "ServiceLanguage":
                            endpointInformation.ServiceLanguage = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "WebServiceUrl":
                            endpointInformation.WebServiceUrl = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "RunTaskManagerInterval":
                            // TryParse writes straight into the field. With a missing value
                            // attribute nothing is written. With "abc", TryParse stores 0 and the
                            // next line sets 30. With "15", the field becomes 15.
                            if (valueAttribute != null && !int.TryParse(valueAttribute.Value,
                                                                        out endpointInformation.RunTaskManagerInterval))
                            {
                                endpointInformation.RunTaskManagerInterval = 30;
                            }

                            break;
                        case "MailServer":
                            endpointInformation.MailServer = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "MailServerPort":
                            if (valueAttribute == null)
                            {
                                // Only a missing value attribute yields 25. Unparsable text makes
                                // TryParse store 0, and the field remains 0.
                                endpointInformation.MailServerPort = 25;
                                break;
                            }

                            // The return value is not checked, so "25a" leaves MailServerPort at
                            // 0.
                            int.TryParse(valueAttribute.Value, out endpointInformation.MailServerPort);
                            break;
                        case "EnableSslForMailServer":
                            endpointInformation.EnableSslForMailServer = valueAttribute != null &&
                                                                         valueAttribute.Value == "True";
                            break;
                        case "MailServerNeedsAuthentication":
                            endpointInformation.MailServerNeedsAuthentication =
                                valueAttribute != null && valueAttribute.Value == "True";
                            break;
                        case "MailAccount":
                            endpointInformation.MailAccount = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "EncryptedMailAccountPassword":
                            // The stored text is kept exactly as read. Nothing is decrypted here,
                            // despite the key name.
                            endpointInformation.EncryptedMailAccountPassword = valueAttribute != null
                                                                                   ? valueAttribute.Value
                                                                                   : "";
                            break;
                        case "SenderName":
                            endpointInformation.SenderName = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "SenderMailAdress":
                            endpointInformation.SenderMailAdress = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "UserPersonalizedSender":
                            endpointInformation.UserPersonalizedSender = valueAttribute != null &&
                                                                         valueAttribute.Value == "True";
                            break;
                        case "MailFooterLogoFileName":
                            endpointInformation.MailFooterLogoFileName = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "IsExtensionServerEnabled":
                            endpointInformation.IsExtensionServerEnabled = valueAttribute != null &&
                                                                           valueAttribute.Value == "True";
                            break;
                        case "ExtensionServerUrl":
                            if (valueAttribute == null)
                            {
                                endpointInformation.ExtensionServerUrl = @"http://localhost";
                                break;
                            }

                            endpointInformation.ExtensionServerUrl = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "ExtensionServerPort":
                            if (valueAttribute == null)
                            {
                                endpointInformation.ExtensionServerPort = 3000;
                                break;
                            }

                            // As with MailServerPort, unparsable text becomes 0, and only a
                            // missing attribute gives 3000.
                            int.TryParse(valueAttribute.Value, out endpointInformation.ExtensionServerPort);
                            break;
                        case "IsWebRTCServerEnabled":
                            endpointInformation.IsWebRTCServerEnabled = valueAttribute != null &&
                                                                        valueAttribute.Value == "True";
                            break;
                        case "IsSignalRServerEnabled":
                            endpointInformation.IsSignalRServerEnabled = valueAttribute != null &&
                                                                          valueAttribute.Value == "True";
                            break;
                        case "IsSignalRServerUsingHttps":
                            endpointInformation.IsSignalRServerUsingHttps = valueAttribute != null &&
                                                                            valueAttribute.Value == "True";
                            break;
                        case "SignalRCertificateThumbprint":
                            endpointInformation.SignalRCertificateThumbprint = valueAttribute != null
                                                                                    ? valueAttribute.Value
                                                                                    : "";
                            break;
                        case "WebRTCServerUrl":
                            if (valueAttribute == null)
                            {
                                endpointInformation.WebRTCServerUrl = "https://" + Environment.MachineName;
                                break;
                            }

                            endpointInformation.WebRTCServerUrl = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "WebRTCServerPort":
                            if (valueAttribute == null)
                            {
                                endpointInformation.WebRTCServerPort = 3001;
                                break;
                            }
                            // Unparsable text leaves 0, and only a missing attribute gives 3001.
                            int.TryParse(valueAttribute.Value, out endpointInformation.WebRTCServerPort);
                            break;
                        case "WebRTCStoreLocation":
                            endpointInformation.WebRTCStoreLocation = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "WebRTCStoreName":
                            endpointInformation.WebRTCStoreName = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "WebRTCFindValue":
                            endpointInformation.WebRTCFindValue = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "WebRTCX509FindType":
                            endpointInformation.WebRTCX509FindType = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "SignalRAddress":
                            endpointInformation.SignalRAddress = valueAttribute != null ? valueAttribute.Value : "";
                            break;
                        case "MessengerAutomaticRefreshTimeInSeconds":
                            // The value is parsed as long into a local variable first. A failed
                            // parse therefore leaves the earlier value (-1, or an earlier key's
                            // value) untouched instead of storing 0.
                            long messengertimeout;
                            if (valueAttribute == null ||
                                !long.TryParse(valueAttribute.Value, out messengertimeout))
                                break;
                            endpointInformation.MessengerAutomaticRefreshTimeInSeconds = messengertimeout;
                            break;
                        case "MessengerShowOnlineStatus":
                            // Unlike the other flags, a missing value means true here. Any text
                            // other than exactly "True", such as "true", means false.
                            endpointInformation.MessengerShowOnlineStatus = valueAttribute == null || valueAttribute.Value == "True";
                            break;
                        case "CollaborationFeaturesActive":
                            // The key is read with inverted meaning: features count as disabled
                            // only when the value is exactly "False". A missing value or "false"
                            // leaves them enabled.
                            endpointInformation.AreCollaborationFeaturesDisabled = valueAttribute != null &&
                                                                                   valueAttribute.Value == "False";
                            break;
                        case "AllowedNumberOfAllocatedTotalClientLicenses":
                            // Each license count is parsed into a local variable and assigned only
                            // on success. Missing or invalid values leave the field as
                            // EndpointInformation initialised it.
                            var value1 = 0;
                            if (valueAttribute == null ||
                                !int.TryParse(valueAttribute.Value, out value1))
                                break;
                            endpointInformation.AllowedNumberOfAllocatedTotalClientLicenses = value1;
                            break;
                        case "AllowedNumberOfAllocatedFloatingClientLicenses":
                            var value2 = 0;
                            if (valueAttribute == null ||
                                !int.TryParse(valueAttribute.Value, out value2))
                                break;
                            endpointInformation.AllowedNumberOfAllocatedFloatingClientLicenses = value2;
                            break;
                        case "AllowedNumberOfAllocatedNamedUserClientLicenses":
                            var value3 = 0;
                            if (valueAttribute == null ||
                                !int.TryParse(valueAttribute.Value, out value3))
                                break;
                            endpointInformation.AllowedNumberOfAllocatedNamedUserClientLicenses = value3;
                            break;
                        case "FilePreviewMaxPages":
                            var value4 = 0;
                            // Same pattern as the license counts: FilePreviewMaxPages changes only
                            // when the value parses as an int.
                            if (valueAttribute != null && int.TryParse(valueAttribute.Value, out value4))
                            {
                                endpointInformation.FilePreviewMaxPages = value4;
                            }

                            break;
                    }
                }

                // An empty or missing ServiceLanguage falls back to de-DE. This also covers a
                // present key with an empty value.
                if (string.IsNullOrEmpty(endpointInformation.ServiceLanguage))
                    endpointInformation.ServiceLanguage = "de-DE";

                if (string.IsNullOrEmpty(endpointInformation.ServiceMode))
                    endpointInformation.ServiceMode = "Default";

                // This catches both a missing key and an explicit "0". For example, value="0"
                // parses to 0 and ends as 30, but a negative value such as "-5" stays -5.
                if (endpointInformation.RunTaskManagerInterval == 0)
                    endpointInformation.RunTaskManagerInterval = 30;

                // A negative refresh time, whether the -1 sentinel or a configured value such as
                // "-10", is replaced by 60. Zero and positive values are kept.
                if (endpointInformation.MessengerAutomaticRefreshTimeInSeconds < 0)
	                endpointInformation.MessengerAutomaticRefreshTimeInSeconds = 60;
            }

            return endpointInformation;
        }

        /// <summary>
        /// Checks if a node fill the requirements for being an XmlElement wiith a tagname = add and with an attribute 
        /// with name = baseAddress
        /// </summary>
        /// <param name="node">The node to be checked.</param>
        /// <returns>True if the node fill the requirements, otherwise false.</returns>
        public static bool IsAddBaseAddressNode(XmlNode node)
        {
            // Nodes without an attribute collection, such as text or comment nodes, are rejected
            // before the attribute scan.
            if (node == null || node.Attributes == null)
                return false;

            // Only the attribute's presence is checked. An empty baseAddress still qualifies.
            return node.Attributes.OfType<XmlAttribute>().Any(a => a.Name == "baseAddress");
        }

        /// <summary>
        /// Checks if a node fill the requirements for being an XmlElement wiith a tagname = property and with
        /// name = connection.connection_string and contains the connection string
        /// </summary>
        /// <param name="property">The node to be checked.</param>
        /// <returns>True if the node fill the requirements, otherwise false.</returns>
        public static bool IsConnectionStringProperty(XmlNode property)
        {
            // A null node or a node without attributes never matches, so FirstOrDefault returns
            // null and the caller falls back to an empty connection string.
            if (property == null || property.Attributes == null)
                return false;

            // Both the attribute name and the value must match exactly and case-sensitively.
            var nameProperty = property.Attributes
                                       .OfType<XmlAttribute>()
                                       .FirstOrDefault(a => a.Name == "name" && a.Value == "connection.connection_string");

            return nameProperty != null;
        }
    }
}
