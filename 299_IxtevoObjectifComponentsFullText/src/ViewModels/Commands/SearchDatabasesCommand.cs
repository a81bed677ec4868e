/*
 * Replaces the dialog's list of available databases with those found through its current
 * connection whose schema number equals the dialog's SchemaVersion, sorted by database name. It
 * always returns true; a failing search surfaces as an exception rather than as false.
 */
using System.Linq;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;


namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands
{
    public class SearchDatabasesCommand
    {
        public bool Execute(FullTextManagerViewModel dialogModel)
        {
            ConnectionInfo connectionInfo = dialogModel.GetConnectionInfo();

            dialogModel.AvailableDatabases = DatabaseActions.SearchDatabases(connectionInfo,
                                                             (DatabaseInfo info) => (info.SchemaNumber == dialogModel.SchemaVersion))
                                                .OrderBy(db => db.DatabaseName).ToList();

            return true;
        }
    }
}
