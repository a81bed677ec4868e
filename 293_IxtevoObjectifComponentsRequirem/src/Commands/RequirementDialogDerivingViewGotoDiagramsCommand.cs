/*
 * Opens a diagram-selection dialog for the source requirement of a deriving relation and, when the
 * dialog is confirmed with a diagram opened, records that diagram on the parent requirement
 * dialog. Execute obtains the dialog model from OpenDiagramsService through
 * QueryViewModelToProceed, then ShowView displays it and sends the close result to OnDialogClosed.
 * Once a dialog has been shown, its model is removed from the ViewModelFactory whatever the
 * result.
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
    [CommandPosition(300)]
    public class RequirementDialogDerivingViewGotoDiagramsCommand : ViewModelCommand<RequirementDialogDerivingViewModel>
    {
        #region Overrides of ViewModelCommand<RequirementDialogDerivingViewModel>

        public override void Execute(RequirementDialogDerivingViewModel contextViewModel, object contextView)
        {
            // A null model from the query is passed on; ShowView then returns without showing
            // anything.
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(RequirementDialogDerivingViewModel contextViewModel)
        {
            // SourceRequirement's entity id chooses whose diagrams are listed, so
            // SourceRequirement must be set here.
            SelectDiagramsDialogModel result = OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.SourceRequirement.EntityId);

            return result;
        }

        private void ShowView(RequirementDialogDerivingViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // Returning here also skips the factory cleanup, which is done only in OnDialogClosed.
            if (viewModelToShow == null)
                return;

            // The dialog result reaches OnDialogClosed only through this callback, so later steps
            // wait for the dialog to close.
            ViewService.ShowDialog(viewModelToShow, callback: (result) =>
            {
                OnDialogClosed(contextViewModel, viewModelToShow, result);
            });
        }

        /// <summary>
        /// Handle "<paramref name="dialogResult"/>"
        /// </summary>
        private void OnDialogClosed(RequirementDialogDerivingViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // Cancel, or OK with no diagram opened, leaves the parent's LastOpenedDiagram
            // unchanged. The parent is cast to RequirementDialogModel, which the context view
            // model's parent must be.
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
