using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaXamlView;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implements ShowDiagramsCommand for ActivityPortTreeViewModel.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityPortTreeViewShowDiagramsCommand : ViewModelCommand<ActivityPortTreeViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(ActivityPortTreeViewModel contextViewModel, object contextView)
        {
            // Query the ViewModel to proceed
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);

            // Show the ViewModel
            ShowView(contextViewModel, viewModelToShow);
        }

        /// <summary>
        /// Queries the ViewModel to proceed with after a direct command execution.
        /// </summary>
        /// <param name="contextViewModel"> The ViewModel form which the command is directly executed. </param>
        /// <returns> The ViewModel to proceed with. </returns>
        public SelectDiagramsDialogModel QueryViewModelToProceed(ActivityPortTreeViewModel contextViewModel)
        {
            // May return null, in which case ShowView shows nothing.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.ElementId);
        }

        private void ShowView(ActivityPortTreeViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
                return;

            // The dialog is shown with no context view model or anchor, so it is not tied to the
            // tree view's lifetime.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, contextViewModel: null, relativeTo: null,
                callback: result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(ActivityPortTreeViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow,
            DialogResult dialogResult)
        {
            // The dialog model is removed from the factory once it closes whatever the result, so
            // a later query builds a fresh instance instead of reusing a stale one.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        }
    }
}
