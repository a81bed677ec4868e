using System.Configuration;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration
{
	/// <summary>
	///   Represents a configuration section that stores
	///   the welcome dialog configuration on the client side.
	/// </summary>
	public class WelcomeDialogConfigurationSection : ConfigurationSection
	{
		/// <summary>
		/// Section name under which the welcome dialog setting is stored per user.
		/// </summary>
		internal const string WelcomeDialogConfigurationSectionName = "WelcomeDialogConfiguration";

		/// <summary>
		/// Defaults to true, so the welcome dialog opens at startup unless a saved value says
		/// otherwise.
		/// </summary>
		[ConfigurationProperty("OpenOnStartup", IsRequired = true, DefaultValue = true)]
		public bool OpenOnStartup
		{
			get { return (bool)this["OpenOnStartup"]; }
			set { this["OpenOnStartup"] = value; }
		}
	};
}
