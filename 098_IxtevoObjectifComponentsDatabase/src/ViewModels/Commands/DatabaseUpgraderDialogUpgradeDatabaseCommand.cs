using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.ViewModels.Commands {
    public class DatabaseUpgraderDialogUpgradeDatabaseCommand {
        /// <summary>
        /// Upgrades the database selected in the dialog model.
        /// </summary>
        /// <returns></returns>
        public bool Execute(DatabaseUpgraderDialogModel dialogModel) {
            UpgradeActions.UpgradeDatabase(dialogModel.GetConnectionInfo(), dialogModel.DatabaseName);
            return true;
        }
    }
}
