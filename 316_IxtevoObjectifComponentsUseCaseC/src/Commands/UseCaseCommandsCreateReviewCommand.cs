/*
 * Creates a Review for a use case entity through the generic create-with-dialog command using
 * ReviewDialogModel; the attributes bind it to IUseCase and declare Review as the created type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the UseCaseCommandsCreateReview mouse command
    /// </summary>
    [CommandPosition(2500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]

	public class UseCaseCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
	{
        /// <summary>
        /// Both overrides only forward to the base class, so the behaviour is that of the base
        /// command.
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
