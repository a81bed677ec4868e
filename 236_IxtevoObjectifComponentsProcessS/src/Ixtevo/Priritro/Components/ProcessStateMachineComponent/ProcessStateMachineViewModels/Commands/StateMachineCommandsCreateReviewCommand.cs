/*
 * Command class whose behaviour comes entirely from the generic dialog command base, with
 * ReviewDialogModel as its dialog model type; its attributes attach it to an entity type and a
 * created type, and both overrides only forward to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Priritro.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
    /// <summary>
    /// Type names are given as string literals, so renaming those types will not update or break
    /// these attributes at compile time.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Priritro.Components.EntityComponent.Entities.IStateMachine")]
    [CommandCreatingTypes("Ixtevo.Priritro.Components.EntityComponent.Entities.Review")]
    [CommandPosition(1000)]
    public class StateMachineCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
        {
            // Returns the base result unchanged.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Passes the same arguments straight through, so execution is exactly the base
            // class's.
            base.Execute(contextViewModel, contextView);
        }
    }
}
