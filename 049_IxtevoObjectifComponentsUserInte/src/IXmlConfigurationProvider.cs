using System.Xml;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    /// <summary>
    /// Returns a configuration
    /// </summary>
    public interface IXmlConfigurationProvider
    {
        /// <summary>
        /// Implementations return the document to be used as this configuration.
        /// </summary>
        XmlDocument GetConfiguration();
    }
}
