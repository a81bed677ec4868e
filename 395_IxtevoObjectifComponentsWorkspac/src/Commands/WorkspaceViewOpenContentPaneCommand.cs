using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class WorkspaceViewOpenContentPaneCommand : ViewModelCommand<WorkspaceViewModel>
	{
        /// <summary>
        /// The content to place comes as the view argument, the way the pane service hands over the
        /// view model it opens; without one (a menu click) the pane of this kind is opened.
        /// </summary>
        public override void Execute(WorkspaceViewModel contextViewModel, object contextView)
        {
            if (contextView is ViewModel contentViewModel)
            {
                Init(contextViewModel, contentViewModel, contextView);
            }
            else
            {
                // A menu click hands over the view: the pane opens without new content.
                var paneViewModel = ApplicationService.ActiveWorkspace.ToWorkspaceViewModel().GetOrCreateContentPane();
                ViewModelCache.CacheViewModel(paneViewModel);
                ViewModelCache.CacheViewModel(paneViewModel.ParentViewModel);
            }
        }

        /// <summary>
        /// Uses the active workspace, not contextViewModel, to look up or create the content pane.
        /// </summary>
        public WorkspacePaneContentViewModel Init(WorkspaceViewModel contextViewModel, ViewModel contentViewModel, object contextView)
		{
			// reuse pane content if already exists
			var workspace = ApplicationService.ActiveWorkspace.ToWorkspaceViewModel();

			var paneContent = workspace.GetWorkspacePaneContentByContentViewModel(contentViewModel);
			// An existing pane content for the same view model is returned as is, so no duplicate
			// tab appears.
			if (paneContent != null)
        	{   
				return paneContent;
			}

			var paneViewModel = workspace.GetOrCreateContentPane();
			paneContent = paneViewModel.CreatePaneContent(contentViewModel);

			// The pane, its parent and the new content are cached; the parent is cached here,
			// unlike the other pane commands.
			ViewModelCache.CacheViewModel(paneViewModel);
			ViewModelCache.CacheViewModel(paneViewModel.ParentViewModel);
			ViewModelCache.CacheViewModel(paneContent);
			return paneContent;

        }
	}
}
