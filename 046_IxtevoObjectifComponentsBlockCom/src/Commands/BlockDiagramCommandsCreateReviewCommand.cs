/*
 * Declares a create-review command that attributes tie to the BlockDiagram entity wrapper type,
 * place at command position 1100 and mark as creating Review entities. Both overrides only call
 * the base GenericCreateViewWithDialogCmd, so the ReviewDialogModel dialog and the creation step
 * come entirely from that base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(1100)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
	public class BlockDiagramCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
	{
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
