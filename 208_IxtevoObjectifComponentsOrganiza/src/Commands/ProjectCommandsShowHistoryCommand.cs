/*
 * Declares a Read-access Project command at position 200, marked session-context independent, that
 * shows a ProjectHistoryDialogModel as a dialog and releases it from the view model factory once
 * the dialog closes.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ProjectCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ProjectHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void ShowView(ProjectHistoryDialogModel viewModelToShow)
        {
            if (viewModelToShow == null) return;

            // The close callback ignores the dialog result and removes this instance from the
            // factory whatever the result is.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // SessionInfo is null-checked before it is cast and read, so a missing session hides
            // the command. CreateRevisions set to false also hides it.
            return base.CanExecute(contextViewModel) && ViewModelService.SessionInfo != null && ((ObjectifSessionInfo)(object)ViewModelService.SessionInfo).CreateRevisions;
            }
    }
}
