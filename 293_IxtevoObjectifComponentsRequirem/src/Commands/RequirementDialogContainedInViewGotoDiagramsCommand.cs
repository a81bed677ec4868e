/*
 * Opens a dialog listing the diagrams of a contained-in row's SourceRequirement. When the dialog
 * closes with OK and a diagram was opened, that diagram is stored as LastOpenedDiagram on the
 * parent requirement dialog. The dialog is removed from the view model factory however it closes.
 * The command is hidden when the row has no source requirement or when that requirement is outside
 * the current session context.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// Goto diagrams command for contained in table dialog.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDialogContainedInViewGotoDiagramsCommand : ViewModelCommand<RequirementDialogContainedInViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(RequirementDialogContainedInViewModel contextViewModel, object contextView)
        {
            // The query and the display are split so the dialog model can also be obtained through
            // the public QueryViewModelToProceed without showing it.
            var viewModelToShow = this.QueryViewModelToProceed(contextViewModel);
            this.ShowView(contextViewModel, viewModelToShow);
        }

        /// <summary>
        /// Query GotoDiagram
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <returns>GotoDiagramView</returns>
        public SelectDiagramsDialogModel QueryViewModelToProceed(RequirementDialogContainedInViewModel contextViewModel)
        {
            // The dialog is built by OpenDiagramsService for the source requirement's entity id.
            var viewModelToShow = OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.SourceRequirement.EntityId);
            return viewModelToShow;
        }

        /// <summary>
        /// Show goto diagram view.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="viewModelToShow">View model to show.</param>.
        private void ShowView(RequirementDialogContainedInViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // A null result from the query means there is nothing to show, so no dialog opens.
            if (viewModelToShow == null)
            {
                return;
            }

            // The close handling runs in a callback when the dialog closes, not after this call
            // returns.
            ViewService.ShowDialog(viewModelToShow, null, null, (result) =>
            {
                this.OnDialogClosed(contextViewModel, viewModelToShow, result);
            });
        }

        /// <summary>
        /// Actions to take when dialog is being closed.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="viewModelToShow">The dialog.</param>
        /// <param name="dialogResult">The dialog result.</param>
        private void OnDialogClosed(RequirementDialogContainedInViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // Cancelled or other results skip the update but still reach the cleanup below.
            if (dialogResult == DialogResult.OK)
            {
                // The last opened diagram is copied only when one was actually opened; the cast
                // requires the row's parent to be a RequirementDialogModel.
                if (viewModelToShow.LastOpenedDiagram != null)
                {
                    ((RequirementDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
                }
            }

            // The dialog instance is removed from the factory on every close result.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        }

        /// <inheritdoc/>
        public override bool IsVisible(RequirementDialogContainedInViewModel contextViewModel)
        {
            // The null check comes before the session-context check, so EntityId is never read
            // from a missing source requirement.
            return base.IsVisible(contextViewModel) && contextViewModel.SourceRequirement != null && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.SourceRequirement.EntityId);
        }
    }
}
