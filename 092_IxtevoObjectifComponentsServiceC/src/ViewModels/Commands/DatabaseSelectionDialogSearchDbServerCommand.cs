/*
 * Replaces the dialog model's server list with the result of a server search, limited to local
 * servers when localOnly is true.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

	public class DatabaseSelectionDialogSearchDbServerCommand
	{
		public void Execute(DatabaseSelectionDialogModel dialogModel, bool localOnly)
		{
			dialogModel.AvailableServers = DatabaseActions.SearchDatabaseServer(localOnly);
		}
	}
}
