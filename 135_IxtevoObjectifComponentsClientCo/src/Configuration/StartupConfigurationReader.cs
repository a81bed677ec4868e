using System.Configuration;
using System.IO;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration
{
	/// <summary>
	///   Helper class that simplifies retrieving values using the WelcomeDialogConfigurationSection.
	/// </summary>
	public class StartupConfigurationReader
	{
		/// <summary>
		/// Opens the per-user roaming configuration; a missing section yields true, so the welcome
		/// dialog opens by default.
		/// </summary>
		public static bool GetOpenWelcomeDialogOnStartup()
		{
			System.Configuration.Configuration configuration;
			try
			{
				configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
			}
			catch (ConfigurationErrorsException exception)
			{
				File.Delete(exception.Filename);
				configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
			}

			var section = (WelcomeDialogConfigurationSection)configuration.GetSection(WelcomeDialogConfigurationSection.WelcomeDialogConfigurationSectionName);
			if (section == null)
			{
				// Return default value
				return true;
			}
			return section.OpenOnStartup;
		}

		/// <summary>
		/// Same lookup pattern for the pending flag; a missing section also reports registration as
		/// pending.
		/// </summary>
		public static bool GetIsRegistrationPending()
		{
			System.Configuration.Configuration configuration;
			try
			{
				configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
			}
			catch (ConfigurationErrorsException exception)
			{
				// Here the file name is taken from the inner exception when it is itself a
				// ConfigurationErrorsException, otherwise from the outer exception.
				var innerException = exception.InnerException as ConfigurationErrorsException;
				File.Delete(innerException != null ? innerException.Filename : exception.Filename);
				configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
			}

			var section = (RegistrationConfigurationSection)configuration.GetSection(RegistrationConfigurationSection.RegistrationConfigurationSectionName);
			if (section == null)
			{
				// Return default value
				return true;
			}
			return section.IsRegistrationPending;
		}
	}
}
