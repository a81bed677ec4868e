using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
    public class WorkspaceViewOpenNavigationPaneCommand : ViewModelCommand<WorkspaceViewModel>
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
                ViewModelCache.CacheViewModel(contextViewModel.GetOrCreateWorkspacePane(WorkspacePaneKind.Navigation));
            }
        }

        /// <summary>
        /// Places content in the Structure pane, reusing existing content for the same view model.
        /// </summary>
        public WorkspacePaneContentViewModel Init(WorkspaceViewModel contextViewModel, ViewModel contentViewModel, object contextView)
		{
			// reuse pane content if already exists
			var paneContent = contextViewModel.GetWorkspacePaneContentByContentViewModel(contentViewModel);
			if (paneContent != null)
        	{   
				return paneContent;
			}

			var paneViewModel = contextViewModel.GetOrCreateWorkspacePane(WorkspacePaneKind.Navigation);
			paneContent = paneViewModel.CreatePaneContent(contentViewModel);

			// The pane and new content are cached; existing content returned above is not cached
			// again.
			ViewModelCache.CacheViewModel(paneViewModel);
			ViewModelCache.CacheViewModel(paneContent);
			return paneContent;
        }
	}
}
