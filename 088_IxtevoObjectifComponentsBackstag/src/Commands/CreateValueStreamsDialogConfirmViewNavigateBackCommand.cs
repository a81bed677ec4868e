using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Shows the User the previous view (which in this case is the Portfolio view).
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    public class CreateValueStreamsDialogConfirmViewNavigateBackCommand : ProceedToNextViewCmd<CreateValueStreamsDialogConfirmViewModel, CreateValueStreamsDialogPortfolioViewModel>
    {
        /// <inheritdoc />
        public override void Execute(CreateValueStreamsDialogConfirmViewModel contextViewModel, object contextView)
        {
            // The confirm view must sit directly under the CreateValueStreamsDialogModel; any
            // other parent fails this cast.
            var parentDialog = (CreateValueStreamsDialogModel) contextViewModel.ParentViewModel;

            //Let's make it so that we restore the Portfolio view with all the information that it used to have before confirming and going to the final step...
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(contextViewModel.ProjectsToCreate.Where(project => project.CreationStatus == Enums.ValueStreamProjectCreationStatus.CreationSucceeded)
                .Select(project => parentDialog.ProjectsView.ContainedValueStreams.First(s => s.CreateProjectDialog == project.CreateProjectDialog)), executeAsync: false);
            // Only streams whose projects were created successfully are refreshed first, each
            // found through its shared dialog instance; First throws if a row has no matching
            // stream.
            parentDialog.ShowProjectsView(parentDialog.ProjectsView);
        }
    }
}
