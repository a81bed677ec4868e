/*
 * Static holder through which the program reaches the configured service configuration reader and
 * writer.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration;
using System.Configuration;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration
{
    /// <summary>
    /// Handles user defined service configurations.
    /// </summary>
    public class ServiceConfigurationManager
    {
        #region Properties (2) 

        /// <summary>
        /// Null until some code assigns an implementation; callers get whatever was assigned last.
        /// </summary>
        public static IServiceConfigurationReader ServiceConfigurationReader { get; set; }

        public static IServiceConfigurationWriter ServiceConfigurationWriter { get; set; }

        #endregion Properties 
    }
}
