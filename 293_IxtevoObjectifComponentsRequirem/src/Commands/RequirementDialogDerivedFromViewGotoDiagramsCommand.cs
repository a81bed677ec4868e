/*
 * Opens a diagram-selection dialog for the target requirement of a derived-from relation and, when
 * the dialog is confirmed with a diagram opened, stores that diagram on the parent requirement
 * dialog. Execute gets the dialog model through QueryViewModelToProceed, and ShowView displays it
 * with OnDialogClosed as the close handler. IsVisible hides the command unless a target exists and
 * lies in the current session context.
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
    public class RequirementDialogDerivedFromViewGotoDiagramsCommand : ViewModelCommand<RequirementDialogDerivedFromViewModel>
    {
        #region Overrides of ViewModelCommand<RequirementDialogDerivedFromViewModel>

        public override void Execute(RequirementDialogDerivedFromViewModel contextViewModel, object contextView)
        {
            // A null dialog model is handed on unchanged; ShowView then does nothing.
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(RequirementDialogDerivedFromViewModel contextViewModel)
        {
            // The target requirement's entity id decides whose diagrams the dialog lists.
            SelectDiagramsDialogModel result = OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetRequirement.EntityId);

            return result;
        }

        private void ShowView(RequirementDialogDerivedFromViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // With no dialog model there is nothing to show or clean up, so OnDialogClosed never
            // runs.
            if (viewModelToShow == null)
                return;

            // The close result is delivered to OnDialogClosed through this callback, after the
            // dialog finishes rather than within Execute.
            ViewService.ShowDialog(viewModelToShow, callback: (result) =>
            {
                OnDialogClosed(contextViewModel, viewModelToShow, result);
            });
        }

        /// <summary>
        /// Handle "<paramref name="dialogResult"/>"
        /// </summary>
        private void OnDialogClosed(RequirementDialogDerivedFromViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // Only an OK result with a diagram actually opened updates the parent; the parent must
            // be a RequirementDialogModel for the cast to succeed. The factory removal below runs
            // for every result.
            if (dialogResult == DialogResult.OK
                && viewModelToShow.LastOpenedDiagram != null)
            {
                ((RequirementDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }
            // Anstoß an RIA Framework zum Aufräumen der evtl. in der ViewModelFactory verbliebenen ViewModelInstanzen
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        }

        #endregion

        #region Overrides of ViewModelCommand<RequirementDialogDerivedFromViewModel>

        public override bool IsVisible(RequirementDialogDerivedFromViewModel contextViewModel)
        {
            // Order matters: the null check on TargetRequirement runs before its EntityId is read.
            // For example, if the base says visible and a target is set but is outside the current
            // session context, the result is false and the command is hidden.
            return base.IsVisible(contextViewModel) && contextViewModel.TargetRequirement != null && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.TargetRequirement.EntityId);
        }

        #endregion
    }
}
