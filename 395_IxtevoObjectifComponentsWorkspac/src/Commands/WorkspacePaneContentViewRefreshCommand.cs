/*
 * Reloads a workspace pane's content view model together with all of its loaded children.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class WorkspacePaneContentViewRefreshCommand : ViewModelCommand<WorkspacePaneContentViewModel>
	{
		public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
		{
		    // Content without an entity id is skipped, and so is content that is already
		    // refreshing. Content must already be set, because only its EntityId and IsRefreshing
		    // are checked.
		    if (contextViewModel.Content.EntityId != null && !contextViewModel.Content.IsRefreshing)
		    {
		        ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] {contextViewModel.Content});
		    }
		}
	}
}
