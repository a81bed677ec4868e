using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.ViewModels.Commands {
    public class DatabaseUpgraderDialogSearchDatabasesCommand {
        /// <summary>
        /// Searches the upgradable databases on the selected server and stores them and the SQL Server Agent state in the dialog model.
        /// </summary>
        /// <returns></returns>
        public bool Execute(DatabaseUpgraderDialogModel dialogModel) {
            var connectionInfo = dialogModel.GetConnectionInfo();
            bool? sqlServerAgentRunning;
            dialogModel.AvailableDatabases = UpgradeActions.SearchUpgradableDatabases(connectionInfo, out sqlServerAgentRunning);
            // A null agent state means the state could not be read; it is then shown as not
            // running.
            dialogModel.CouldReadSqlServerAgentInfo = sqlServerAgentRunning.HasValue;
            dialogModel.IsSqlServerAgentRunning = sqlServerAgentRunning ?? false;
            return true;
        }
    }
}
