/*
 * Produces a service configuration XmlDocument by loading an XML template and editing it in place.
 * The template comes from an embedded resource or from a caller's stream. The resource overloads
 * open the manifest stream, pass it to the matching stream overload and dispose it once that
 * returns. The stream overloads parse the XML and run a fixed series of edits. Most edits go
 * through AddOrUpdateAppSetting, which rewrites or appends an appSettings add element by key. The
 * endpoint-information path also swaps service endpoints, wsHttpBinding bindings and
 * serviceCredentials entries: it removes any existing copy and imports a fresh one from further
 * embedded fragments. Missing required nodes raise a plain Exception, while a missing appSettings
 * section is skipped without error.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
	/// <summary>
	/// Holds no fields: every method works only on the XmlDocument passed to it, so separate calls
	/// share no state beyond this assembly's embedded resources.
	/// </summary>
	public static class ServiceConfigFileBuilder
	{
		/// <summary>
		/// The template is looked up by manifest resource name in this assembly. The name must
		/// match the embedded resource's full manifest name exactly; otherwise
		/// GetManifestResourceStream yields null and the call fails with "Config file not found.".
		/// A null base address or connection string throws before any resource is opened.
		/// </summary>
		public static XmlDocument BuildWebServiceConfiguration(string baseAddress, string connectionString, string templateResource)
		{
			if (baseAddress == null)
			{
				throw new ArgumentNullException(nameof(baseAddress));
			}

			if (connectionString == null)
			{
				throw new ArgumentNullException(nameof(connectionString));
			}

			if (string.IsNullOrEmpty(templateResource))
			{
				throw new ArgumentException("templateResource must not be null or empty");
			}
			// The using block disposes the resource stream only after the stream overload has
			// finished loading and editing, so the returned document no longer depends on it.
			using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(templateResource))
			{
				if (resourceStream == null)
				{
					throw new Exception("Config file not found.");
				}

				return BuildWebServiceConfiguration(baseAddress, connectionString, resourceStream);
			}
		}

		/// <summary>
		/// Same pattern as the string overload, but with a fixed embedded template name. It feeds
		/// the overload that applies every EndpointInformation setting.
		/// </summary>
		public static XmlDocument BuildWebServiceConfiguration(EndpointInformation endpointInformation)
		{
			if (endpointInformation == null)
			{
				throw new ArgumentNullException(nameof(endpointInformation));
			}

			using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.ServiceConfigTemplate.xml"))
			{
				if (resourceStream == null)
				{
					throw new Exception("Config file not found.");
				}

				return BuildWebServiceConfiguration(endpointInformation, resourceStream);
			}
		}

		/// <summary>
		/// Minimal variant: it sets only the base address, the NHibernate connection string and the
		/// fixed flags Autostart=True and PublishToWebService=False. Authentication endpoints in
		/// the template are left as they are. The caller keeps ownership of the stream, which is
		/// read but not disposed here.
		/// </summary>
		public static XmlDocument BuildWebServiceConfiguration(string baseAddress, string connectionString, Stream configFileStream)
		{
			if (configFileStream == null)
			{
				throw new Exception("Config file not found.");
			}

			var configFileDocument = new XmlDocument();
			// Load parses from the stream's current position, and malformed or empty XML surfaces
			// as the XmlException thrown by Load.
			configFileDocument.Load(configFileStream);

			// Both of these calls throw if the template lacks the service's baseAddresses node or
			// the NHibernate session-factory element, so any template used here must contain both.
			AddOrUpdateBaseAddress(configFileDocument, baseAddress);
			AddOrUpdateNHibernatePropertyConnectionString(configFileDocument, connectionString);
			// These two values are fixed for this overload, whatever the template held: Autostart
			// is written as "True" and PublishToWebService as "False".
			AddOrUpdateAutostart(configFileDocument, true);
			AddOrUpdatePublishToWebService(configFileDocument, false);

			// Setting connection timeout
			if (ProductInfo.ProductName == "mTool")
			{
				// The idle timeout is only added for this product name.
				// AddRiaConversationIdleTimeout never replaces a value the template already has,
				// so 120 acts only as a fallback.
				AddRiaConversationIdleTimeout(configFileDocument, 120);
			}

			return configFileDocument;
		}

		/// <summary>
		/// Full variant: every EndpointInformation setting is written unconditionally, so the
		/// template's value for any of these keys is replaced. Nullable counts without a value
		/// become empty strings instead of keeping the template's value.
		/// </summary>
		public static XmlDocument BuildWebServiceConfiguration(EndpointInformation endpointInformation, Stream configFileStream)
		{
			if (endpointInformation == null)
			{
				throw new ArgumentNullException(nameof(endpointInformation));
			}

			if (configFileStream == null)
			{
				throw new Exception("Config file not found.");
			}

			var configFileDocument = new XmlDocument();
			configFileDocument.Load(configFileStream);

			// The base address edit runs first and throws on a template without the service's
			// baseAddresses node, before any appSettings key has been written.
			AddOrUpdateBaseAddress(configFileDocument, endpointInformation.BaseAddress);
			AddOrUpdateSignalRAddress(configFileDocument, endpointInformation.SignalRAddress);
			AddOrUpdateIsSignalRServerEnabled(configFileDocument, endpointInformation.IsSignalRServerEnabled);
			AddOrUpdateIsSignalRServerUsingHttps(configFileDocument, endpointInformation.IsSignalRServerUsingHttps);
			AddOrUpdateSignalRCertificateThumbprint(configFileDocument, endpointInformation.SignalRCertificateThumbprint);
			// The refresh time is written as the long's decimal text, for example 30 becomes "30".
			AddOrUpdateMessengerAutomaticRefreshTimeInSeconds(configFileDocument, endpointInformation.MessengerAutomaticRefreshTimeInSeconds);
			AddOrUpdateMessengerShowOnlineStatus(configFileDocument, endpointInformation.MessengerShowOnlineStatus);
			// Stored inverted, as the reader reads it back: "False" disables the collaboration features.
			AddOrUpdateAppSetting(configFileDocument, "CollaborationFeaturesActive", endpointInformation.AreCollaborationFeaturesDisabled ? bool.FalseString : bool.TrueString);
			// Runs after the appSettings keys above; a template without the NHibernate
			// session-factory therefore throws only after those keys were already changed in the
			// document being built.
			AddOrUpdateNHibernatePropertyConnectionString(configFileDocument, endpointInformation.ConnectionString);
			// Each authentication kind is either rebuilt or removed on every call, so an endpoint
			// left in the template ends up matching the current flag. Both kinds can be active
			// together, or neither.
			if (endpointInformation.HasWindowsAuthenticationEndpoint)
			{
				AddOrUpdateWindowsAuthentication(configFileDocument, endpointInformation);
			}
			else
			{
				RemoveWindowsAuthenticationIfExists(configFileDocument);
			}

			if (endpointInformation.HasUserNameAuthenticationEndpoint)
			{
				AddOrUpdateUsernamePasswordAuthentication(configFileDocument, endpointInformation);
			}
			else
			{
				RemoveUsernamePasswordAuthenticationIfExists(configFileDocument);
			}

			// Unlike the minimal overload, Autostart and PublishToWebService come from the
			// endpoint information here rather than being fixed.
			AddOrUpdateAutostart(configFileDocument, endpointInformation.AutoStart);
			AddOrUpdatePublishToWebService(configFileDocument, endpointInformation.PublishToWebService);
			AddOrUpdateWebServiceUrl(configFileDocument, endpointInformation.WebServiceUrl);
			// These section writers each append their keys in a fixed order, so on first insertion
			// appSettings grows by mail, extension server, WebRTC, licence and preview keys in
			// that sequence.
			AddOrUpdateMailServerConfiguration(configFileDocument, endpointInformation);
			AddOrUpdateExtensionServerConfiguration(configFileDocument, endpointInformation);
			AddOrUpdateWebRTCServerConfiguration(configFileDocument, endpointInformation);
			AddOrUpdateAllowedNumberOfAllocatedClientLicenses(configFileDocument, endpointInformation);
			AddOrUpdateFilePreviewMaxPages(configFileDocument, endpointInformation);

			// Setting connection timeout
			if (ProductInfo.ProductName == "mTool")
			{
				AddRiaConversationIdleTimeout(configFileDocument, 120);
			}

			return configFileDocument;
		}

		/// <summary>
		/// Replaces the connection string in three steps. It builds a fresh property element in the
		/// NHibernate 2.2 namespace. It then deletes every existing property that the reader's
		/// IsConnectionStringProperty predicate accepts, and finally appends the new one. Using the
		/// reader's own predicate keeps writer and reader in agreement on which element holds the
		/// value.
		/// </summary>
		private static void AddOrUpdateNHibernatePropertyConnectionString(XmlDocument configFileDocument, string connectionString)
		{
			var property = configFileDocument.CreateElement("property", "urn:nhibernate-configuration-2.2");
			var name = configFileDocument.CreateAttribute("name");
			name.Value = "connection.connection_string";
			property.Attributes.Append(name);
			property.InnerText = connectionString;

			var namespaceManager = new XmlNamespaceManager(configFileDocument.NameTable);
			// XPath cannot match an element in a default namespace by its bare name, so the nh
			// prefix is bound to the NHibernate namespace for the session-factory lookup below.
			namespaceManager.AddNamespace("nh", "urn:nhibernate-configuration-2.2");

			var sessionFactory = configFileDocument.SelectSingleNode("/configuration/nh:hibernate-configuration/nh:session-factory", namespaceManager) as XmlElement;
			if (sessionFactory == null)
			{
				throw new Exception("Unable to add nhibernate connection string to config. NHibernate properties not found.");
			}

			// GetElementsByTagName returns a live list of descendants. ToList takes a snapshot, so
			// removing nodes inside the loop does not alter the sequence being iterated.
			var existingConnectionStringProperties = sessionFactory.GetElementsByTagName("property").OfType<XmlNode>().Where(ServiceConfigFileReader.IsConnectionStringProperty).ToList();
			foreach (var existingConnectionStringProperty in existingConnectionStringProperties)
			{
				sessionFactory.RemoveChild(existingConnectionStringProperty);
			}

			// Appended after the removals, so the new property becomes the last child of
			// session-factory.
			sessionFactory.AppendChild(property);
		}

		/// <summary>
		/// Writes the base address into the first add element under the service's host
		/// baseAddresses, creating that element when there is none. The method throws when the
		/// baseAddresses container is missing, so a template must include it.
		/// </summary>
		private static void AddOrUpdateBaseAddress(XmlDocument configFileDocument, string baseAddress)
		{
			var baseAddresses = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/host/baseAddresses") as XmlElement;
			if (baseAddresses == null)
			{
				throw new Exception("Unable to add BaseAdress to config.");
			}

			// GetElementsByTagName searches all descendants of baseAddresses, and only the first
			// match is reused; any further add elements keep their addresses.
			var baseAddressElements = baseAddresses.GetElementsByTagName("add");

			XmlNode baseAddressElement;
			if (baseAddressElements.Count > 0)
			{
				baseAddressElement = baseAddressElements.Item(0);
				// RemoveAll clears every attribute on the reused element, not only baseAddress, so
				// any other attribute it carried is dropped before the new baseAddress is
				// attached.
				if (baseAddressElement != null && baseAddressElement.Attributes != null)
				{
					// Removes the previous baseAddress attribute.
					baseAddressElement.Attributes.RemoveAll();
				}
			}
			else
			{
				baseAddressElement = configFileDocument.CreateElement("add");
			}

			// Throws with the same message as a missing container when the first list item cannot
			// be read.
			if (baseAddressElement == null)
			{
				throw new Exception("Unable to add BaseAdress to config.");
			}

			var baseAddressAttribute = configFileDocument.CreateAttribute("baseAddress");
			baseAddressAttribute.Value = baseAddress;
			if (baseAddressElement.Attributes != null)
			{
				baseAddressElement.Attributes.Append(baseAddressAttribute);
			}

			// AppendChild on a node already under baseAddresses moves it to the end; a newly
			// created element is inserted there. Example: with add elements A and B, A is cleared,
			// given the new address and placed after B.
			baseAddresses.AppendChild(baseAddressElement);
		}

		private static void AddOrUpdateSignalRAddress(XmlDocument configFileDocument, string signalRAddress)
		{
			AddOrUpdateAppSetting(configFileDocument, "SignalRAddress", signalRAddress);
		}

		/// <summary>
		/// bool.TrueString and bool.FalseString yield "True" and "False", the spelling this class
		/// writes for every flag.
		/// </summary>
		private static void AddOrUpdateIsSignalRServerEnabled(XmlDocument configFileDocument, bool isSignalRServerEnabled)
		{
			AddOrUpdateAppSetting(configFileDocument, "IsSignalRServerEnabled", isSignalRServerEnabled ? bool.TrueString : bool.FalseString);
		}

		private static void AddOrUpdateIsSignalRServerUsingHttps(XmlDocument configFileDocument, bool isSignalRServerUsingHttps)
		{
			AddOrUpdateAppSetting(configFileDocument, "IsSignalRServerUsingHttps", isSignalRServerUsingHttps ? bool.TrueString : bool.FalseString);
		}

		private static void AddOrUpdateSignalRCertificateThumbprint(XmlDocument configFileDocument, string signalRCertificateThumbprint)
		{
			AddOrUpdateAppSetting(configFileDocument, "SignalRCertificateThumbprint", signalRCertificateThumbprint);
		}

		/// <summary>
		/// The value is stored as the long's decimal text, for example 60 becomes "60".
		/// </summary>
		private static void AddOrUpdateMessengerAutomaticRefreshTimeInSeconds(XmlDocument configFileDocument, long timeInSeconds)
		{
			AddOrUpdateAppSetting(configFileDocument, "MessengerAutomaticRefreshTimeInSeconds", timeInSeconds.ToString());
		}

		private static void AddOrUpdateMessengerShowOnlineStatus(XmlDocument configFileDocument, bool showOnlineStatus)
		{
			AddOrUpdateAppSetting(configFileDocument, "MessengerShowOnlineStatus", showOnlineStatus ? bool.TrueString : bool.FalseString);
		}

		private static void AddOrUpdateAutostart(XmlDocument configFileDocument, bool autoStart)
		{
			AddOrUpdateAppSetting(configFileDocument, "Autostart", autoStart ? bool.TrueString : bool.FalseString);
		}

		private static void AddOrUpdatePublishToWebService(XmlDocument configFileDocument, bool publishToWebService)
		{
			AddOrUpdateAppSetting(configFileDocument, "PublishToWebService", publishToWebService ? bool.TrueString : bool.FalseString);
		}

		private static void AddOrUpdateWebServiceUrl(XmlDocument configFileDocument, string webServiceUrl)
		{
			AddOrUpdateAppSetting(configFileDocument, "WebServiceUrl", webServiceUrl);
		}

		/// <summary>
		/// Writes the ten mail keys in a fixed order. String properties are stored as given, so the
		/// password key receives EncryptedMailAccountPassword unchanged and no encryption happens
		/// here. The port is written as its decimal text.
		/// </summary>
		private static void AddOrUpdateMailServerConfiguration(XmlDocument configFileDocument, EndpointInformation endpointInformation)
		{
			AddOrUpdateAppSetting(configFileDocument, "MailServer", endpointInformation.MailServer);
			AddOrUpdateAppSetting(configFileDocument, "MailServerPort", endpointInformation.MailServerPort.ToString());
			AddOrUpdateAppSetting(configFileDocument, "EnableSslForMailServer", endpointInformation.EnableSslForMailServer ? bool.TrueString : bool.FalseString);
			AddOrUpdateAppSetting(configFileDocument, "MailServerNeedsAuthentication", endpointInformation.MailServerNeedsAuthentication ? bool.TrueString : bool.FalseString);
			AddOrUpdateAppSetting(configFileDocument, "MailAccount", endpointInformation.MailAccount);
			AddOrUpdateAppSetting(configFileDocument, "EncryptedMailAccountPassword", endpointInformation.EncryptedMailAccountPassword);
			AddOrUpdateAppSetting(configFileDocument, "SenderName", endpointInformation.SenderName);
			AddOrUpdateAppSetting(configFileDocument, "SenderMailAdress", endpointInformation.SenderMailAdress);
			AddOrUpdateAppSetting(configFileDocument, "UserPersonalizedSender", endpointInformation.UserPersonalizedSender ? bool.TrueString : bool.FalseString);
			AddOrUpdateAppSetting(configFileDocument, "MailFooterLogoFileName", endpointInformation.MailFooterLogoFileName);
		}

		/// <summary>
		/// Three keys: the enabled flag as "True"/"False", the URL as given and the port as decimal
		/// text.
		/// </summary>
		private static void AddOrUpdateExtensionServerConfiguration(XmlDocument configFileDocument, EndpointInformation endpointInformation)
		{
			AddOrUpdateAppSetting(configFileDocument, "IsExtensionServerEnabled", endpointInformation.IsExtensionServerEnabled ? bool.TrueString : bool.FalseString);
			AddOrUpdateAppSetting(configFileDocument, "ExtensionServerUrl", endpointInformation.ExtensionServerUrl);
			AddOrUpdateAppSetting(configFileDocument, "ExtensionServerPort", endpointInformation.ExtensionServerPort.ToString());
		}

		/// <summary>
		/// Seven keys: the enabled flag, URL and port, then the four certificate lookup values
		/// passed through as strings.
		/// </summary>
		private static void AddOrUpdateWebRTCServerConfiguration(XmlDocument configFileDocument, EndpointInformation endpointInformation)
		{
			AddOrUpdateAppSetting(configFileDocument, "IsWebRTCServerEnabled", endpointInformation.IsWebRTCServerEnabled ? bool.TrueString : bool.FalseString);
			AddOrUpdateAppSetting(configFileDocument, "WebRTCServerUrl", endpointInformation.WebRTCServerUrl);
			AddOrUpdateAppSetting(configFileDocument, "WebRTCServerPort", endpointInformation.WebRTCServerPort.ToString());
			AddOrUpdateAppSetting(configFileDocument, "WebRTCStoreLocation", endpointInformation.WebRTCStoreLocation);
			AddOrUpdateAppSetting(configFileDocument, "WebRTCStoreName", endpointInformation.WebRTCStoreName);
			AddOrUpdateAppSetting(configFileDocument, "WebRTCFindValue", endpointInformation.WebRTCFindValue);
			AddOrUpdateAppSetting(configFileDocument, "WebRTCX509FindType", endpointInformation.WebRTCX509FindType);
		}

		/// <summary>
		/// Each of the three optional licence counts maps to its own key. A missing value writes an
		/// empty string, so a count from the template or an earlier run is cleared rather than
		/// kept. Example: Floating = 25 and NamedUser = null give "25" and "".
		/// </summary>
		private static void AddOrUpdateAllowedNumberOfAllocatedClientLicenses(XmlDocument configFileDocument, EndpointInformation endpointInformation)
		{
			if (endpointInformation.AllowedNumberOfAllocatedFloatingClientLicenses.HasValue)
			{
				AddOrUpdateAppSetting(configFileDocument, "AllowedNumberOfAllocatedFloatingClientLicenses", endpointInformation.AllowedNumberOfAllocatedFloatingClientLicenses.Value.ToString());
			}
			else
			{
				AddOrUpdateAppSetting(configFileDocument, "AllowedNumberOfAllocatedFloatingClientLicenses", string.Empty);
			}
			if (endpointInformation.AllowedNumberOfAllocatedNamedUserClientLicenses.HasValue)
			{
				AddOrUpdateAppSetting(configFileDocument, "AllowedNumberOfAllocatedNamedUserClientLicenses", endpointInformation.AllowedNumberOfAllocatedNamedUserClientLicenses.Value.ToString());
			}
			else
			{
				AddOrUpdateAppSetting(configFileDocument, "AllowedNumberOfAllocatedNamedUserClientLicenses", string.Empty);
			}
			if (endpointInformation.AllowedNumberOfAllocatedTotalClientLicenses.HasValue)
			{
				AddOrUpdateAppSetting(configFileDocument, "AllowedNumberOfAllocatedTotalClientLicenses", endpointInformation.AllowedNumberOfAllocatedTotalClientLicenses.Value.ToString());
			}
			else
			{
				AddOrUpdateAppSetting(configFileDocument, "AllowedNumberOfAllocatedTotalClientLicenses", string.Empty);
			}
		}

		/// <summary>
		/// Same rule as the licence counts: 50 is written as "50", and no value is written as "" so
		/// an older limit is cleared.
		/// </summary>
		private static void AddOrUpdateFilePreviewMaxPages(XmlDocument configFileDocument, EndpointInformation endpointInformation)
		{
			if (endpointInformation.FilePreviewMaxPages.HasValue)
			{
				AddOrUpdateAppSetting(configFileDocument, "FilePreviewMaxPages", endpointInformation.FilePreviewMaxPages.Value.ToString());
			}
			else
			{
				AddOrUpdateAppSetting(configFileDocument, "FilePreviewMaxPages", string.Empty);
			}
		}

		/// <summary>
		/// Unlike AddOrUpdateAppSetting, this only inserts. If any add element already has the key
		/// RiaConversationIdleTimeout, its value is kept even when it differs from the argument. A
		/// document without appSettings is returned unchanged.
		/// </summary>
		private static void AddRiaConversationIdleTimeout(XmlDocument configFileDocument, int riaConversationIdleTimeout)
		{
			var appSettingsElement = configFileDocument.SelectSingleNode("/configuration/appSettings") as XmlElement;
			if (appSettingsElement == null)
			{
				return;
			}

			// Check if already exists
			foreach (var element in appSettingsElement.GetElementsByTagName("add").OfType<XmlNode>())
			{
				if (element == null || element.Attributes == null)
				{
					continue;
				}

				// Only an attribute named exactly "key" counts, and the key value is compared
				// case-sensitively.
				var keyAttribute = element.Attributes.OfType<XmlAttribute>().FirstOrDefault(a => a.Name == "key");
				if (keyAttribute == null || keyAttribute.Value != "RiaConversationIdleTimeout")
				{
					continue;
				}

				// Setting already exists
				return;
			}

			// Create new element with default value
			var newElement = configFileDocument.CreateElement("add");
			newElement.SetAttribute("key", "RiaConversationIdleTimeout");
			newElement.SetAttribute("value", riaConversationIdleTimeout.ToString());

			appSettingsElement.AppendChild(newElement);
		}

		/// <summary>
		/// Sets the value of the first add element whose key attribute equals key, or appends a new
		/// add element when none matches. If the document has duplicate keys, only the first is
		/// changed. Without a /configuration/appSettings node the call returns with no effect, so
		/// settings are dropped without error for a template that lacks that section.
		/// </summary>
		private static void AddOrUpdateAppSetting(XmlDocument configFileDocument, string key, string value)
		{
			var appSettingsElement = configFileDocument.SelectSingleNode("/configuration/appSettings") as XmlElement;
			if (appSettingsElement == null)
			{
				return;
			}

			// GetElementsByTagName also returns add elements nested deeper than appSettings' own
			// children, and elements without attributes are skipped.
			foreach (var element in appSettingsElement.GetElementsByTagName("add").OfType<XmlNode>())
			{
				if (element == null || element.Attributes == null)
				{
					continue;
				}

				// The attribute name and the key value are both compared case-sensitively, so an
				// attribute named "Key" or a stored key "autostart" does not match "Autostart".
				var keyAttribute = element.Attributes.OfType<XmlAttribute>().FirstOrDefault(a => a.Name == "key");
				if (keyAttribute == null || keyAttribute.Value != key)
				{
					continue;
				}

				((XmlElement) element).SetAttribute("value", value);
				// Returning right after the first match leaves any later add elements with the
				// same key untouched.
				return;
			}

			// New entries go at the end of appSettings, so keys appear in the order in which the
			// builders first write them.
			var newElement = configFileDocument.CreateElement("add");
			newElement.SetAttribute("key", key);
			newElement.SetAttribute("value", value);

			appSettingsElement.AppendChild(newElement);
		}

		/// <summary>
		/// Removes the Windows authentication endpoint and its wsHttpBinding binding. Each is
		/// removed only when both it and its parent element are found, so nothing throws when the
		/// template never had them.
		/// </summary>
		private static void RemoveWindowsAuthenticationIfExists(XmlDocument configFileDocument)
		{
			var servicesElement = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']") as XmlElement;
			var windowsAuthenticationEndpoint =
				configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/endpoint[@name='RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint']") as XmlElement;
			if (servicesElement != null && windowsAuthenticationEndpoint != null)
			{
				servicesElement.RemoveChild(windowsAuthenticationEndpoint);
			}

			var httpBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding") as XmlElement;
			var windowsAuthenticationHttpBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding/binding[@name='wsHttpWithWindowsAuthenticationBinding']") as XmlElement;
			if (httpBinding != null && windowsAuthenticationHttpBinding != null)
			{
				httpBinding.RemoveChild(windowsAuthenticationHttpBinding);
			}
		}

		/// <summary>
		/// Rebuilds Windows authentication from two embedded fragments: the endpoint goes under the
		/// service element and the binding under wsHttpBinding. Both parents are checked first, so
		/// a missing parent throws before anything is removed. Each part deletes the same-named
		/// existing node before importing a new one, so repeated calls leave a single copy.
		/// </summary>
		private static void AddOrUpdateWindowsAuthentication(XmlDocument configFileDocument, EndpointInformation endpointInformation)
		{
			var servicesElement = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']") as XmlElement;
			if (servicesElement == null)
			{
				throw new Exception("AddOrUpdateWindowsAuthentication failed. Element <service> not found.");
			}

			var httpBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding") as XmlElement;
			if (httpBinding == null)
			{
				throw new Exception("AddOrUpdateWindowsAuthentication failed. Element <wsHttpBinding> not found.");
			}

			// Remove any previously set Windows Authentication
			var previousWindowsAuthenticationEndpoint =
				configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/endpoint[@name='RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint']") as XmlElement;
			if (previousWindowsAuthenticationEndpoint != null)
			{
				servicesElement.RemoveChild(previousWindowsAuthenticationEndpoint);
			}

			using (var windowsAuthenticationEndpointResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.WindowsAuthenticationEndpoint.xml"))
			{
				if (windowsAuthenticationEndpointResourceStream == null)
				{
					throw new Exception("Windows authentication resource not found.");
				}

				var windowsAuthenticationEndpointDocument = new XmlDocument();
				windowsAuthenticationEndpointDocument.Load(windowsAuthenticationEndpointResourceStream);
				// The fragment's root element wraps a single endpoint, and only that inner
				// endpoint is taken. The XPath names are case-sensitive and must match the
				// resource exactly.
				var windowsAuthenticationEndpoint = windowsAuthenticationEndpointDocument.SelectSingleNode("/WindowsAuthenticationEndpoint/endpoint") as XmlElement;
				if (windowsAuthenticationEndpoint == null)
				{
					throw new Exception("Endpoint not found in windows authentication resource.");
				}

				// ImportNode with deep set to true copies the endpoint and its whole subtree into
				// configFileDocument. A node owned by the fragment document cannot be appended to
				// this one directly.
				var importedWindowsAuthenticationEndpoint = configFileDocument.ImportNode(windowsAuthenticationEndpoint, true) as XmlElement;

				// When a service principal name is set, a servicePrincipalName element carrying it
				// is added inside the endpoint's identity child. An empty or null name leaves the
				// fragment's identity as it was.
				if (!string.IsNullOrEmpty(endpointInformation.ServicePrincipalName))
				{
					// SelectSingleNode("identity") looks only at direct children named identity
					// without a namespace. If none is found, a new identity element is created and
					// appended to the endpoint.
					var identityElement = (importedWindowsAuthenticationEndpoint.SelectSingleNode("identity") as XmlElement);

					if (identityElement == null)
					{
						identityElement = configFileDocument.CreateElement("identity");
						importedWindowsAuthenticationEndpoint.AppendChild(identityElement);
					}

					var spnElement = configFileDocument.CreateElement("servicePrincipalName");
					spnElement.SetAttribute("value", endpointInformation.ServicePrincipalName);
					// Appended after any children the fragment's identity element already has.
					identityElement.AppendChild(spnElement);
				}

				servicesElement.AppendChild(importedWindowsAuthenticationEndpoint);
			}

			// Remove any previously set Windows Authentication Binding
			var previousWindowsAuthenticationBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding/binding[@name='wsHttpWithWindowsAuthenticationBinding']") as XmlElement;
			if (previousWindowsAuthenticationBinding != null)
			{
				httpBinding.RemoveChild(previousWindowsAuthenticationBinding);
			}

			using (var windowsAuthenticationBindingResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.WindowsAuthenticationBinding.xml"))
			{
				if (windowsAuthenticationBindingResourceStream == null)
				{
					throw new Exception("Windows authentication resource not found.");
				}

				var windowsAuthenticationBindingDocument = new XmlDocument();
				windowsAuthenticationBindingDocument.Load(windowsAuthenticationBindingResourceStream);
				var windowsAuthenticationBinding = windowsAuthenticationBindingDocument.SelectSingleNode("/WindowsAuthenticationBinding/binding") as XmlElement;
				if (windowsAuthenticationBinding == null)
				{
					throw new Exception("Binding not found in windows authentication resource.");
				}

				var importedWindowsAuthenticationBinding = configFileDocument.ImportNode(windowsAuthenticationBinding, true);

				// The binding is attached only after the previous binding with the same name was
				// removed, so wsHttpBinding keeps one Windows authentication binding.
				httpBinding.AppendChild(importedWindowsAuthenticationBinding);
			}
		}

		/// <summary>
		/// Removes up to four nodes: the username endpoint, its binding, and the
		/// userNameAuthentication and serviceCertificate elements under the behavior's
		/// serviceCredentials. Each is removed only when both it and its parent are found; missing
		/// nodes are skipped without error.
		/// </summary>
		private static void RemoveUsernamePasswordAuthenticationIfExists(XmlDocument configFileDocument)
		{
			var servicesElement = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']") as XmlElement;
			var usernamePasswordAuthenticationEndpoint = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/endpoint[@name='RiaWebServiceWsHttpWithUserNameAuthenticationEndpoint']") as XmlElement;
			if (servicesElement != null && usernamePasswordAuthenticationEndpoint != null)
			{
				servicesElement.RemoveChild(usernamePasswordAuthenticationEndpoint);
			}

			var httpBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding") as XmlElement;
			var userNameAuthenticationHttpBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding/binding[@name='wsHttpWithUserNameAuthenticationBinding']") as XmlElement;
			if (httpBinding != null && userNameAuthenticationHttpBinding != null)
			{
				httpBinding.RemoveChild(userNameAuthenticationHttpBinding);
			}

			var behaviorsElement =
				configFileDocument.SelectSingleNode("/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials") as XmlElement;

			var usernamePasswordAuthenticationServiceCredentialsElement =
				configFileDocument.SelectSingleNode("/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials/userNameAuthentication") as XmlElement;

			var serviceCredentialsCertificateElement =
				configFileDocument.SelectSingleNode("/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials/serviceCertificate") as XmlElement;

			if (behaviorsElement != null && usernamePasswordAuthenticationServiceCredentialsElement != null)
			{
				behaviorsElement.RemoveChild(usernamePasswordAuthenticationServiceCredentialsElement);
			}
			if (behaviorsElement != null && serviceCredentialsCertificateElement != null)
			{
				behaviorsElement.RemoveChild(serviceCredentialsCertificateElement);
			}
		}

		/// <summary>
		/// Rebuilds username authentication in three parts: the endpoint, the wsHttpBinding binding
		/// and the serviceCredentials entries. Each part removes the named existing node and
		/// imports a fresh one from its own embedded fragment. All three parent elements are
		/// checked before any removal, so a missing parent throws with the document untouched by
		/// this method.
		/// </summary>
		private static void AddOrUpdateUsernamePasswordAuthentication(XmlDocument configFileDocument, EndpointInformation endpointInformation)
		{
			var servicesElement = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']") as XmlElement;
			if (servicesElement == null)
			{
				throw new Exception("AddOrUpdateUsernamePasswordAuthentication failed. Element <service> not found.");
			}

			var httpBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding") as XmlElement;
			if (httpBinding == null)
			{
				throw new Exception("AddOrUpdateUsernamePasswordAuthentication failed. Element <wsHttpBinding> not found.");
			}

			var behaviorsElement = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials") as XmlElement;
			if (behaviorsElement == null)
			{
				throw new Exception("AddOrUpdateUsernamePasswordAuthentication failed. Element <servicecredentials> not found.");
			}

			// Remove any previously set Username Authentication
			var previousUsernameAuthenticationEndpoint = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/endpoint[@name='RiaWebServiceWsHttpWithUserNameAuthenticationEndpoint']") as XmlElement;
			if (previousUsernameAuthenticationEndpoint != null)
			{
				servicesElement.RemoveChild(previousUsernameAuthenticationEndpoint);
			}

			using (var windowsAuthenticationEndpointResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.UserNameAuthenticationEndpoint.xml"))
			{
				if (windowsAuthenticationEndpointResourceStream == null)
				{
					throw new Exception("Username authentication resource not found.");
				}

				var windowsAuthenticationEndpointDocument = new XmlDocument();
				windowsAuthenticationEndpointDocument.Load(windowsAuthenticationEndpointResourceStream);
				// The endpoint fragment's root must be named UserNameAuthenticationEndpoint,
				// because XPath matching is case-sensitive.
				var userNameAuthenticationEndpoint = windowsAuthenticationEndpointDocument.SelectSingleNode("/UserNameAuthenticationEndpoint/endpoint") as XmlElement;
				if (userNameAuthenticationEndpoint == null)
				{
					throw new Exception("Endpoint not found in username authentication resource.");
				}

				var importedUserNameAuthenticationEndpoint = configFileDocument.ImportNode(userNameAuthenticationEndpoint, true);
				// ImportNode copies the endpoint into this document, and it is placed after the
				// service's other endpoints.
				servicesElement.AppendChild(importedUserNameAuthenticationEndpoint);
			}

			// Remove any previously set Username Authentication Binding
			var previousUsernameAuthenticationBinding = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/bindings/wsHttpBinding/binding[@name='wsHttpWithUserNameAuthenticationBinding']") as XmlElement;
			if (previousUsernameAuthenticationBinding != null)
			{
				httpBinding.RemoveChild(previousUsernameAuthenticationBinding);
			}

			using (var userNameAuthenticationBindingResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.UserNameAuthenticationBinding.xml"))
			{
				if (userNameAuthenticationBindingResourceStream == null)
				{
					throw new Exception("Username authentication resource not found.");
				}

				var windowsAuthenticationBindingDocument = new XmlDocument();
				windowsAuthenticationBindingDocument.Load(userNameAuthenticationBindingResourceStream);
				// The binding fragment's root is spelled UsernameAuthenticationBinding, with a
				// lower-case n, unlike the endpoint fragment. The resource must use exactly this
				// spelling.
				var usernameAuthenticationBinding = windowsAuthenticationBindingDocument.SelectSingleNode("/UsernameAuthenticationBinding/binding") as XmlElement;
				if (usernameAuthenticationBinding == null)
				{
					throw new Exception("Binding not found in username authentication resource.");
				}

				var importedUserNameAuthenticationBinding = configFileDocument.ImportNode(usernameAuthenticationBinding, true);

				httpBinding.AppendChild(importedUserNameAuthenticationBinding);
			}

			// Remove any previously set serviceCredentials section
			var previousServiceCredentialsCertificate = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials/serviceCertificate") as XmlElement;
			// serviceCertificate is removed along with userNameAuthentication, since the
			// credentials fragment supplies both and importing would otherwise leave duplicates.
			if (previousServiceCredentialsCertificate != null)
			{
				behaviorsElement.RemoveChild(previousServiceCredentialsCertificate);
			}

			var previousUsernameAuthenticationServiceCredentials = configFileDocument.SelectSingleNode("/configuration/system.serviceModel/behaviors/serviceBehaviors/behavior[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebServiceBehavior']/serviceCredentials/userNameAuthentication") as XmlElement;
			if (previousUsernameAuthenticationServiceCredentials != null)
			{
				behaviorsElement.RemoveChild(previousUsernameAuthenticationServiceCredentials);
			}

			using (var userNameAuthenticationServiceCredentialsResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.AppConfigTemplates.UserNameAuthenticationServiceCredentials.xml"))
			{
				if (userNameAuthenticationServiceCredentialsResourceStream == null)
				{
					throw new Exception("Username authentication credentials resource not found.");
				}

				var usernameAuthenticationServiceCredentialsDocument = new XmlDocument();
				usernameAuthenticationServiceCredentialsDocument.Load(userNameAuthenticationServiceCredentialsResourceStream);

				// One fragment supplies both elements. userNameAuthentication is imported and
				// appended before serviceCertificate is looked up, so a fragment without a
				// certificate throws after the credentials entry was already added.
				var userNameAuthenticationServiceCredentials = usernameAuthenticationServiceCredentialsDocument.SelectSingleNode("/userNameAuthenticationServiceCredentials/userNameAuthentication") as XmlElement;
				if (userNameAuthenticationServiceCredentials == null)
				{
					throw new Exception("Credentials not found in username authentication resource.");
				}

				var importedUserNameAuthenticationServiceCredentials = configFileDocument.ImportNode(userNameAuthenticationServiceCredentials, true);
				behaviorsElement.AppendChild(importedUserNameAuthenticationServiceCredentials);

				var userNameAuthenticationServiceCertificate = usernameAuthenticationServiceCredentialsDocument.SelectSingleNode("/userNameAuthenticationServiceCredentials/serviceCertificate") as XmlElement;
				if (userNameAuthenticationServiceCertificate == null)
				{
					throw new Exception("Certificate not found in username authentication resource.");
				}

				// The certificate lookup attributes findValue, storeLocation, storeName and
				// x509FindType come from EndpointInformation and overwrite whatever the fragment
				// holds.
				var importedUserNameAuthenticationCertificate = configFileDocument.ImportNode(userNameAuthenticationServiceCertificate, true);
				((XmlElement) importedUserNameAuthenticationCertificate).SetAttribute("findValue", endpointInformation.FindValue);
				((XmlElement) importedUserNameAuthenticationCertificate).SetAttribute("storeLocation", endpointInformation.StoreLocation);
				((XmlElement) importedUserNameAuthenticationCertificate).SetAttribute("storeName", endpointInformation.StoreName);
				((XmlElement) importedUserNameAuthenticationCertificate).SetAttribute("x509FindType", endpointInformation.X509FindType);

				// Appending after userNameAuthentication places both new entries at the end of
				// serviceCredentials, in this order.
				behaviorsElement.AppendChild(importedUserNameAuthenticationCertificate);
			}
		}
	}
}
