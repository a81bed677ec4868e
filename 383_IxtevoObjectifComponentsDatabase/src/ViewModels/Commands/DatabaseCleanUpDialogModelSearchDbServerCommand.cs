/*
 * Replaces the dialog's available server list with the result of a server search, passing
 * localOnly straight through to DatabaseActions.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels.Commands
{
    public class DatabaseCleanUpDialogModelSearchDbServerCommand
    {
        public void Execute(DatabaseCleanUpDialogModel dialogModel, bool localOnly)
        {
            dialogModel.AvailableServers = DatabaseActions.SearchDatabaseServer(localOnly);
        }
    }
}
