/*
 * Registers a create command for element groups that opens a review dialog built on
 * ReviewDialogModel. All behaviour comes from GenericCreateViewWithDialogCmd, and both overrides
 * only pass their arguments to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    public class ElementGroupCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
    {
        /// <summary>
        /// Kept as an override, but it calls the base method unchanged, so execution and async
        /// choice match the generic dialog command.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
