/*
 * Replaces the dialog's list of available servers with the names returned by the server search,
 * passing localOnly through and sorting the names with the default string ordering.
 */
using System.Linq;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;


namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands
{
    public class SearchAvailableServersCommand
    {
        public void Execute(FullTextManagerViewModel dialogModel, bool localOnly)
        {
            dialogModel.AvailableServers = DatabaseActions.SearchDatabaseServer(localOnly).OrderBy(s => s).ToList();
        }
    }
}
