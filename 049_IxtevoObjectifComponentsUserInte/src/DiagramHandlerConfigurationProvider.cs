/*
 * Builds the diagram handler configuration lazily: on first request it merges all diagram handler
 * resources into one new document, caches it and flags the shared manager as changed. A
 * double-checked lock ensures the build runs once, and every later call returns the same cached
 * document.
 */
using Ixtevo.RiaFramework.RiaResources;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    /// <summary>
    /// The DiagramHandler configuration provider.
    /// </summary>
    public class DiagramHandlerConfigurationProvider : IXmlConfigurationProvider
    {
        /// <summary>
        /// object to lock for the default configuration setting
        /// </summary>
        static readonly object DefaulConfigurationLockObject = new object();
        /// <summary>
        /// Contains the defaul configuration.
        /// </summary>
        static XmlDocument _defaulConfiguration;

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <returns></returns>
        public XmlDocument GetConfiguration()
        {
            // Always the cached merged document; there is no variant that rebuilds it.
            return GetDefaultConfiguration();
        }

        /// <summary>
        /// Gets the default configuration.
        /// </summary>
        /// <returns></returns>
        static XmlDocument GetDefaultConfiguration()
        {
            if (_defaulConfiguration != null)
            {
                return _defaulConfiguration;
            }

            // Rechecked under the lock because another thread may have finished the build
            // meanwhile.
            lock (DefaulConfigurationLockObject)
            {
                if (_defaulConfiguration != null)
                {
                    return _defaulConfiguration;
                }

                Dictionary<string, XmlDocument> configurations = ResourceService.ResourceLoader.GetDiagramHandlerConfigurations();
                XmlNode documentElementInNewDocument;
                XmlDocument resultDocument = XmlConfigurationHelpers.PrepareResultConfigGroups(out documentElementInNewDocument, "DiagramHandlerConfiguration", "DiagramHandlerGroups");
                // Unlike the context menu build, no import flag is passed and no lookup tables are
                // derived.
                XmlConfigurationHelpers.JoinAndSortXmlConfigurations(configurations.Values, resultDocument, documentElementInNewDocument, "DiagramHandler");

                _defaulConfiguration = resultDocument;
                // Raised only on the one build, so dependants see a single change.
                XmlConfigurationManager.Instance.CofigurationHasChanged = true;
                return resultDocument;
            }
        }
    }
}
