/*
 * Opens the edit dialog for a block diagram lane and is marked as the lane's default command.
 * SetupDialog fills the dialog through the base, makes it read-only when the lane lacks write
 * access, and hands over the parent diagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Displays the dialog for editing a <see cref="BlockDiagramLaneViewModel"/>.
	/// </summary>
	[CommandPosition(900)]
	[DefaultCommand]
	[CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
	public class BlockDiagramLaneViewEditCommand : UpdateViewWithDialogCmd<BlockDiagramLaneViewModel, BlockDiagramLaneDialogModel>
	{
 		protected override bool GetExecuteAsync(BlockDiagramLaneViewModel contextViewModel, BlockDiagramLaneDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}
		public override void Execute(BlockDiagramLaneViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		protected override void SetupDialog(BlockDiagramLaneViewModel contextViewModel, BlockDiagramLaneDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			dialogModel.IsReadOnly = !contextViewModel.HasWriteAccessKind;
			// The lane dialog's save and package-selection commands read this Diagram for their
			// filters, start entity and update roots.
			dialogModel.Diagram = contextViewModel.ParentDiagram;
		}
	}
}
