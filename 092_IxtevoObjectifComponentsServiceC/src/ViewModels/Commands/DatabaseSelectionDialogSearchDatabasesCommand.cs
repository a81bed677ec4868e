/*
 * Searches the server in the dialog model's connection info and stores the matching databases back
 * into that model.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
	using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

	public class DatabaseSelectionDialogSearchDatabasesCommand
	{
		public bool Execute(DatabaseSelectionDialogModel dialogModel)
		{
			ConnectionInfo connectionInfo = dialogModel.GetConnectionInfo();
			// Keeps databases whose schema name equals "ixteVo_PL" exactly (case-sensitive), or
			// that are empty.
			dialogModel.AvailableDatabases =
				DatabaseActions.SearchDatabases(connectionInfo, (DatabaseInfo databaseInfo) => databaseInfo.SchemaName == "ixteVo_PL" || databaseInfo.IsEmptyDB);
			return true;
		}
	}
}
