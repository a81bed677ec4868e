using System.Collections.Generic;
using System.Configuration;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration
{
    /// <summary>
    /// Provides necessary functions to read user configuration.
    /// </summary>
    public interface IServiceConfigurationReader
    {
        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Get the preselected configuration.
        /// </summary>
        /// <param name="section">The configured (resp. in project provided) service configuration.</param>
        /// <returns>True if a service configuration file exists and it was already compiled to configuration. Otherwise, false.</returns>
        bool TryGetPreselectedServiceConfiguration(out ServiceConfigurationSection section);

        /// <summary>
        /// Get the user defined endpoint entries.
        /// </summary>
        /// <returns>The user defined endpoint entries.</returns>
        IEnumerable<EndpointEntryViewModel> GetEndpointEntries();

        #endregion Methods 
    }
}
