/*
 * Opens a read-only project dialog for a history entry. The ProceedToNextViewCmd base drives the
 * flow: QueryViewModelToProceed fetches the ProjectDialogModel for the entry and marks it
 * read-only. ShowView then shows that model as a dialog, and the dialog's close callback removes
 * the model from the factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [IsSessionContextIndependent]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectHistoryEntryViewShowCommand : ProceedToNextViewCmd<ProjectHistoryEntryViewModel, ProjectDialogModel>
    {
        public override void Execute(ProjectHistoryEntryViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ProjectHistoryEntryViewModel contextViewModel)
        {
            // The command also needs an Objectif session with revisions enabled. The SessionInfo
            // null check guards the cast that reads CreateRevisions.
            return base.CanExecute(contextViewModel) && ViewModelService.SessionInfo != null && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override ProjectDialogModel QueryViewModelToProceed(ProjectHistoryEntryViewModel contextViewModel)
        {
            var queryProjectViewModel = ViewModelService.QueryViewModel<ProjectDialogModel>(contextViewModel);
            // This is set before returning, so the dialog the base shows is already read-only.
            queryProjectViewModel.IsReadOnly = true;
            return queryProjectViewModel;
        }

        protected override void ShowView(ProjectDialogModel viewModelToShow)
        {
            // The removal runs in the close callback whatever the dialog result, so every opened
            // dialog releases its view model when it closes.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                (result) => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true); });
        }
    }
}
