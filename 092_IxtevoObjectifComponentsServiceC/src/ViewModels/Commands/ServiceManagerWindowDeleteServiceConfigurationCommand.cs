namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using System;
	using System.Diagnostics;
	using System.Reflection;

	using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;

	public class ServiceManagerWindowDeleteServiceConfigurationCommand
	{
		public bool Execute(ServiceConfigurationViewModel contextViewModel)
		{
			// If the unelevated delete fails, this executable is relaunched elevated with /delete.
			// It waits up to 15 seconds; a declined UAC prompt returns false.
			if (!AdministrationService.DeleteWebServiceConfiguration(contextViewModel.ServiceIdentifier))
			{
				try
				{
					var processStartInfo = new ProcessStartInfo(Assembly.GetExecutingAssembly().Location)
					{
						Verb = "runas",
						Arguments = string.Format("/delete \"{0}\"", contextViewModel.ServiceIdentifier),
					};
					var process = Process.Start(processStartInfo);
					process?.WaitForExit(15000);
				}
				catch (Exception)
				{
					return false;
				}
			}
			// Returns true once the delete ran here or in the elevated process; the elevated
			// process's result is not checked.
			return true;
		}
	}
}
