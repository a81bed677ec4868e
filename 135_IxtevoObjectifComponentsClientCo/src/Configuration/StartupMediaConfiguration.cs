using System.Configuration;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration
{
	/// <summary>
	///   Reads static startup media configuration values.
	/// </summary>
	internal class StartupMediaConfiguration
	{
		/// <summary>
		/// Key looked up in appSettings; its value is returned as the startup media URI.
		/// </summary>
		private const string STARTUP_MEDIA_URI = "StartupMediaUri";

		public static string GetStartupMediaUri()
		{
			// Stays empty when the key is absent or unreadable, so callers must treat an empty
			// string as no configured URI.
			string startupMediaUri = "";
			try
			{
				var appSettingsReader = new AppSettingsReader();
				startupMediaUri = (string)appSettingsReader.GetValue(STARTUP_MEDIA_URI, typeof(string));
			}
			catch
			{
				//do nothing, return empty string
			}
			return startupMediaUri;
		}
	}
}
