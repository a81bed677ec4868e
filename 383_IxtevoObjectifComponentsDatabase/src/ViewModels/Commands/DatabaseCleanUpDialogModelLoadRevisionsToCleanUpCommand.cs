/*
 * Refreshes the dialog's list of deleted project revisions from the database, wrapping each
 * ElementRevisionInfo in a view model. The old log and list are cleared before loading, so if
 * loading throws, the list is left empty. It returns true whenever loading does not throw.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels.Commands
{
    public class DatabaseCleanUpDialogModelLoadRevisionsToCleanUpCommand
    {
        public bool Execute(DatabaseCleanUpDialogModel dialogModel)
        {
            var connectionInfo = dialogModel.GetConnectionInfo();
            
            dialogModel.DatabaseCleanUpLog = null;
            dialogModel.ClearDeletedElementRevisionsToCleanUp();
            
            var deletedElementRevisions = EntityRevisionCleanUpActions.LoadProjectRevisions(connectionInfo,
                dialogModel.DatabaseName, dialogModel.Login);
            
            foreach (ElementRevisionInfo elementRevisionInfo in deletedElementRevisions)
            {
                dialogModel.AddDeletedElementRevisionToCleanUp(new DeletedElementRevisionViewModel(elementRevisionInfo));
            }

            return true;
        }
    }
}
