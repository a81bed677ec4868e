/*
 * Lets the user pick diagrams for the stakeholder a correlation-to relationship points at. Execute
 * asks OpenDiagramsService for a select-diagrams dialog model and shows it. The close callback
 * copies the dialog's LastOpenedDiagram onto the parent view model by reflection and then removes
 * the dialog model from ViewModelFactory.
 */
using System.ComponentModel.Composition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class StakeholderCorrelationToRshipViewGotoDiagramsCommand : ViewModelCommand<StakeholderCorrelationToRshipViewModel>
    {
        public override void Execute(StakeholderCorrelationToRshipViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = this.QueryViewModelToProceed(contextViewModel);
            this.ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(StakeholderCorrelationToRshipViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.CorrelationToStakeholder.EntityId);
        }

        private void ShowView(StakeholderCorrelationToRshipViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // When the service returns no dialog model, nothing is shown and no close callback
            // will run.
            if (viewModelToShow == null)
            {
                return;
            }

            // The lambda captures both view models, so OnDialogClosed receives them together with
            // the dialog result.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(StakeholderCorrelationToRshipViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // The parent is updated only when the user confirms with OK and a diagram was actually
            // opened.
            if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
            {
                // The parent's runtime type must expose a writable property named
                // "LastOpenedDiagram". Otherwise GetProperty returns null and the SetValue call
                // throws.
                contextViewModel.ParentViewModel.GetType().GetProperty("LastOpenedDiagram").SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram, null);
            }

            // Runs for every close result, Cancel included, so the dialog model is released
            // whether or not the parent was updated.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
