/*
 * Opens a diagram-selection dialog for the deriving goal's server element and, when the dialog is
 * confirmed with a diagram opened, records that diagram on the parent requirement dialog. Execute
 * gets the dialog model through QueryViewModelToProceed, which asks OpenDiagramsService for it.
 * ShowView then displays the model and routes the close result to OnDialogClosed. The only outside
 * state written is the parent's LastOpenedDiagram. Once a dialog has been shown, its model is
 * removed from the ViewModelFactory on every result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Select Diagrams Command on an Requirement telling a select diagram dialog is to open and to show on which diagrams the selected  Requirement is already shown.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.List)]
    [CommandPosition(500)]
    public class DerivingGoalViewGotoDiagramsCommand : ViewModelCommand<DerivingGoalViewModel>
    {
        #region Overrides of ViewModelCommand<DerivingGoalViewModel>

        public override void Execute(DerivingGoalViewModel contextViewModel, object contextView)
        {
            // If the query yields null, it is still passed on; ShowView then returns early, so no
            // dialog appears.
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(DerivingGoalViewModel contextViewModel)
        {
            // The goal's ServerElementId selects whose diagrams the dialog lists, and the context
            // view model goes along as the caller.
            SelectDiagramsDialogModel result = OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.ServerElementId);

            return result;
        }

        private void ShowView(DerivingGoalViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // Returning here also skips the factory cleanup, which only runs in OnDialogClosed
            // after a dialog was shown.
            if (viewModelToShow == null)
                return;

            // The dialog result reaches OnDialogClosed only through this callback, so the parent
            // update and cleanup follow the dialog rather than Execute.
            ViewService.ShowDialog(viewModelToShow, callback: (result) =>
            {
                OnDialogClosed(contextViewModel, viewModelToShow, result);
            });
        }

        /// <summary>
        /// Handle "<paramref name="dialogResult"/>"
        /// </summary>
        private void OnDialogClosed(DerivingGoalViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // Both conditions must hold: on any result other than OK, or on OK with no diagram
            // opened, the parent's LastOpenedDiagram keeps its previous value. The parent is cast
            // to RequirementDialogModel, so the context view model must sit inside such a dialog.
            if (dialogResult == DialogResult.OK
                && viewModelToShow.LastOpenedDiagram != null)
            {
                ((RequirementDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }
            // Anstoß an RIA Framework zum Aufräumen der evtl. in der ViewModelFactory verbliebenen ViewModelInstanzen
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        }

        #endregion
    }
}
