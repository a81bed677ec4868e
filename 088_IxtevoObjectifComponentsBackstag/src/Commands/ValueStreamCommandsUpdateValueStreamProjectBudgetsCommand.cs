/*
 * Binds ValueStreamService's "UpdateBudgetsOfValueStreamProject" operation to a generic dialog
 * command registered for the ValueStream entity type, with ValueStreamBudgetDialogViewModel as its
 * input. Only the context view model is named for refresh; the other overrides defer to the base
 * class.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using JetBrains.Annotations;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream")]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.None)]
    public class ValueStreamCommandsUpdateValueStreamProjectBudgetsCommand : GenericExecuteWithDialogCmd<ValueStreamBudgetDialogViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamService";
        
        protected override string OperationId => "UpdateBudgetsOfValueStreamProject";
        
        /// <summary>
        /// The dialog model is not used here; the refresh list holds just the context view model.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, [NotNull, ItemNotNull] ValueStreamBudgetDialogViewModel inputViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, [NotNull] ValueStreamBudgetDialogViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
