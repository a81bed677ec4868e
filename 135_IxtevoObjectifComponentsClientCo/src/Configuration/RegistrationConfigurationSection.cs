/*
 * Declares the configuration section that holds one pending-registration flag.
 * StartupConfigurationReader reads it and StartupConfigurationWriter writes it, both under the
 * name in RegistrationConfigurationSectionName.
 */
using System.Configuration;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration
{
	/// <summary>
	///   Represents a configuration section that stores
	///   the registration configuration.
	/// </summary>
	public class RegistrationConfigurationSection : ConfigurationSection
	{
		internal const string RegistrationConfigurationSectionName = "RegistrationConfiguration";

		[ConfigurationProperty("IsRegistrationPending", IsRequired = true, DefaultValue = true)]
		public bool IsRegistrationPending
		{
			// The value lives in the base class's property bag, keyed by the attribute name.
			get { return (bool)this["IsRegistrationPending"]; }
			set { this["IsRegistrationPending"] = value; }
		}
	};
}
