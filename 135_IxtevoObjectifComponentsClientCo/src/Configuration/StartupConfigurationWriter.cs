/*
 * Saves startup settings to the per-user roaming configuration file. Each setter opens that file,
 * takes its section or creates and registers one when absent, assigns the value and saves at once.
 * Errors from opening or saving propagate, unlike in StartupConfigurationReader, which deletes an
 * unreadable file and retries.
 */
using System.Configuration;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration
{
	/// <summary>
	///   Helper class that simplifies storing values using the WelcomeDialogConfigurationSection[s].
	/// </summary>
	public class StartupConfigurationWriter
	{
		public static void SetOpenWelcomeDialogOnStartup(bool value)
		{
			var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
			var section = (WelcomeDialogConfigurationSection)configuration.GetSection(WelcomeDialogConfigurationSection.WelcomeDialogConfigurationSectionName);
			if (section == null)
			{
				section = new WelcomeDialogConfigurationSection();
				// A new section must allow definition at roaming-user level, or it could not be
				// added to this user-level configuration.
				section.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToRoamingUser;
				configuration.Sections.Add(WelcomeDialogConfigurationSection.WelcomeDialogConfigurationSectionName, section);
			}
			section.OpenOnStartup = value;
			configuration.Save();
		}

        public static void SetIsRegistrationPending(bool value)
		{
			var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
			var section = (RegistrationConfigurationSection)configuration.GetSection(RegistrationConfigurationSection.RegistrationConfigurationSectionName);
			if (section == null)
			{
				section = new RegistrationConfigurationSection();
				section.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToRoamingUser;
				configuration.Sections.Add(RegistrationConfigurationSection.RegistrationConfigurationSectionName, section);
			}
			section.IsRegistrationPending = value;
			// Each call saves immediately, so SetIsRegistrationPending(false) from the commands is
			// stored before their view changes.
			configuration.Save();
		}
    }
}
