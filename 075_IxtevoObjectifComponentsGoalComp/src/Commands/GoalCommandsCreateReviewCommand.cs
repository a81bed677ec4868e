/*
 * Command for goal entities, placed at position 1300, that creates a review through a dialog
 * backed by ReviewDialogModel; the dialog handling comes from GenericCreateViewWithDialogCmd, and
 * both overrides here hand their arguments unchanged to the base class.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    public class GoalCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Runs the base create-with-dialog flow as it is.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
