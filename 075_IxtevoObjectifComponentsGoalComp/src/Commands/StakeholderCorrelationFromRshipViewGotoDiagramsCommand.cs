/*
 * Shows a diagram-selection dialog for the stakeholder behind a correlation row. Execute asks
 * OpenDiagramsService for the dialog model and shows it with a close callback. On OK, the callback
 * copies the chosen diagram onto the parent view model, and it always releases the dialog model
 * from the factory.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class StakeholderCorrelationFromRshipViewGotoDiagramsCommand : ViewModelCommand<StakeholderCorrelationFromRshipViewModel>
    {

        public override void Execute(StakeholderCorrelationFromRshipViewModel contextViewModel, object contextView)
        {
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(StakeholderCorrelationFromRshipViewModel contextViewModel)
        {
            // May return null, and ShowView treats that case as having nothing to show.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.CorrelationFromStakeholder.EntityId);
        }

        private void ShowView(StakeholderCorrelationFromRshipViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // With no dialog model, no dialog opens and no callback runs, so nothing is removed
            // from the factory.
            if (viewModelToShow == null)
            {
                return;
            }
            // The result is handled in the callback rather than from a return value, so the
            // write-back happens only when the dialog closes.
            ViewModelService.ViewService.ShowDialog(
                viewModelToShow,
                null,
                null,
                result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        void OnDialogClosed(StakeholderCorrelationFromRshipViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            if (dialogResult == DialogResult.OK 
                && viewModelToShow.LastOpenedDiagram != null)
            {
                // Writes through reflection on the parent's runtime type. The parent must expose a
                // public property named LastOpenedDiagram, otherwise GetProperty returns null and
                // SetValue throws.
                contextViewModel.ParentViewModel.GetType().GetProperty("LastOpenedDiagram").SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram);
            }
            // Runs for every close result, OK or not, so the dialog model is released however the
            // dialog ends.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
