/*
 * Replaces the dialog's available databases with those found on the connected server whose
 * SchemaNumber equals the dialog's SchemaVersion, and returns true when the search does not throw.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels.Commands
{
    public class DatabaseCleanUpDialogModelSearchDatabasesCommand
    {
        public bool Execute(DatabaseCleanUpDialogModel dialogModel)
        {
            ConnectionInfo connectionInfo = dialogModel.GetConnectionInfo();
            
            dialogModel.AvailableDatabases = DatabaseActions.SearchDatabases(connectionInfo,
                info => info.SchemaNumber == dialogModel.SchemaVersion);
            return true;
        }
    }
}
