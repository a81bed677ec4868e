/*
 * Replaces the dialog model's server list with the result of DatabaseActions.SearchDatabaseServer,
 * passing the localOnly flag through unchanged.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.ViewModels.Commands {
    public class DatabaseUpgraderDialogSearchDbServerCommand {
        public void Execute(DatabaseUpgraderDialogModel dialogModel, bool localOnly) {
            dialogModel.AvailableServers = DatabaseActions.SearchDatabaseServer(localOnly);
        }
    }
}
