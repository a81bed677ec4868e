/*
 * Opens the element behind an available user board item by handing the item's EntityId to the
 * static OpenElement method of UserBoardTileViewOpenCommand, so both commands share one opening
 * path. The command needs read access and is marked as independent of the session context.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>Command to open an available item on a user board.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(900)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute()]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class UserBoardAvailableItemViewOpenCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserBoardAvailableItemViewModel>
	{
		public override void Execute(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserBoardAvailableItemViewModel contextViewModel, object contextView)
		{
			// Only the EntityId is passed on; no other item data reaches the opening logic.
			UserBoardTileViewOpenCommand.OpenElement(contextViewModel.EntityId);
		}
	}
}
