using System.Collections.Generic;
using System.IO;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration
{
    /// <summary>
    /// Provides necessary functions to write user configurations.
    /// </summary>
    public interface IServiceConfigurationWriter
    {
        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Generates a config file based on provided user endpoint entries and sets the connected as preselected service configuration.
        /// </summary>
        /// <param name="endpointEntryViewModels">The endpoint entries to be used as endpoint base addresses.</param>
        /// <param name="connectedEndpoint">The connected endpoint entry, set it as preselected configuration.</param>
        void WriteConfigOutOfEndpointEntryViewModels(IEnumerable<EndpointEntryViewModel> endpointEntryViewModels, EndpointEntryViewModel connectedEndpoint);

        /// <summary>
        /// Writes an example WebConfig.
        /// </summary>
        /// <param name="configFileInfo">The <see cref="FileInfo"/> object with the path of the config file that should be generated.</param>
        void WriteExampleWebConfigWithNoEndpoints(FileInfo configFileInfo);

        #endregion Methods 
    }
}
