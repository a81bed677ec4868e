/*
 * Command for FileProduct entities, declared as creating Review entities, built on
 * GenericCreateViewWithDialogCmd with a ReviewDialogModel as its dialog input.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(2100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    public class FileProductCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
    {
        /// <summary>
        /// This override and Execute below only forward to the base class, so the async choice and
        /// the execution are exactly those of GenericCreateViewWithDialogCmd; they are where
        /// FileProduct-specific behaviour would go.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
