/*
 * Maps a service configuration section to typed properties. Each property reads and writes the
 * base ConfigurationSection indexer under the same name as its ConfigurationProperty attribute.
 */
using System.Configuration;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration
{
    /// <summary>
    /// A section handler.
    /// Used for the reader.
    /// Defines the easy accessible properties of a user configuration.
    /// </summary>
    public class ServiceConfigurationSection : ConfigurationSection
    {
        #region Properties (5) 

        /// <summary>
        /// The only required attribute: a section without EndpointBaseAddress fails when it is
        /// loaded.
        /// </summary>
        [ConfigurationProperty("EndpointBaseAddress", IsRequired = true)]
        public string EndpointBaseAddress
        {
            get { return (string)this["EndpointBaseAddress"]; }
            set { this["EndpointBaseAddress"] = value; }
        }

        /// <summary>
        /// Defaults to 0 when the attribute is absent.
        /// </summary>
        [ConfigurationProperty("Position", DefaultValue = 0, IsRequired = false)]
        public int Position
        {
            get { return (int)this["Position"]; }
            set { this["Position"] = value; }
        }

        [ConfigurationProperty("UseOnStartup", IsRequired = false)]
        public bool UseOnStartup
        {
            get { return (bool) this["UseOnStartup"]; }
            set { this["UseOnStartup"] = value; }
        }

        /// <summary>
        /// Optional, like Name and UseOnStartup. The indexer key must match the attribute name
        /// exactly, or the value is not found.
        /// </summary>
        [ConfigurationProperty("UserName", IsRequired = false)]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }

        [ConfigurationProperty("Name", IsRequired = false)]
        public string Name
        {
            get { return (string)this["Name"]; }
            set { this["Name"] = value; }
        }
        #endregion Properties 
    }
}
