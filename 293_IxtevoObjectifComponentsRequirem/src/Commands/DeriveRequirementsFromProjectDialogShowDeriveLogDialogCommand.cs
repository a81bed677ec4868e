/*
 * Shows the import log held by the derive-requirements dialog as its own dialog. Execute reads
 * DeriveImportLog from the dialog model and passes it to the view service's ShowDialog, together
 * with the calling view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DeriveRequirementsFromProjectDialogShowDeriveLogDialogCommand :
        ViewModelCommand<DeriveRequirementsFromProjectDialogModel>
    {
        #region State

        #endregion State

        #region Methods

        public override void Execute(DeriveRequirementsFromProjectDialogModel contextViewModel, object? contextView)
        {
            // The log is taken from the dialog model as it is when the command runs, so it shows
            // the entries recorded so far.
            ImportLogDialogModel deriveImportLog = contextViewModel.DeriveImportLog;

            ViewModelService.ViewService.ShowDialog(deriveImportLog, contextView, null);
        }

        #endregion Methods
    }
}
