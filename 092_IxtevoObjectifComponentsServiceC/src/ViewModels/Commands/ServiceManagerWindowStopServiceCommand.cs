/*
 * Asks the service starter client to stop a service; a faulted channel only refreshes the owning
 * list, and any other exception propagates to the caller.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using System.ServiceModel;

	public class ServiceManagerWindowStopServiceCommand
	{
		public bool Execute(ServiceConfigurationViewModel contextViewModel)
		{
			try
			{
				ServiceStarterDuplexServiceClient.StopService(contextViewModel.ServiceIdentifier);
			}
			catch (CommunicationObjectFaultedException)
			{
				if (contextViewModel.Parent != null)
					contextViewModel.Parent.Refresh();
			}
			return true;
		}
	}
}
