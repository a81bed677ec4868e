using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
    public class WorkspaceViewOpenBrowserPaneCommand : ViewModelCommand<WorkspaceViewModel>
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
                ViewModelCache.CacheViewModel(contextViewModel.GetOrCreateWorkspacePane(RiaServiceConnection.ClientKind == ClientKind.Client ? WorkspacePaneKind.Browser : WorkspacePaneKind.Navigation));
            }
        }

        /// <summary>
        /// Places content in a browser pane, reusing existing content for the same view model.
        /// </summary>
        public WorkspacePaneContentViewModel Init(WorkspaceViewModel contextViewModel, ViewModel contentViewModel, object contextView)
		{
			// reuse pane content if already exists
			var paneContent = contextViewModel.GetWorkspacePaneContentByContentViewModel(contentViewModel);
			if (paneContent != null)
        	{   
				return paneContent;
			}

			// GUI clients use the Top pane, every other client kind the Structure pane.
			var paneKind = RiaServiceConnection.ClientKind == ClientKind.Client
				? WorkspacePaneKind.Browser
				: WorkspacePaneKind.Navigation;

			WorkspacePaneViewModel paneViewModel;

			// Relationship browsers go into the last pane of that kind; others use the default
			// pane.
			if (contentViewModel is RelationshipBrowserViewModel)
			{
				// get or create last pane
				paneViewModel = contextViewModel.GetOrCreateLastWorkspacePane(paneKind);
			}
			else
			{
				paneViewModel = contextViewModel.GetOrCreateWorkspacePane(paneKind);
			}
			paneContent = paneViewModel.CreatePaneContent(contentViewModel);

			// The pane and new content are cached; existing content returned above is not cached
			// again.
			ViewModelCache.CacheViewModel(paneViewModel);
			ViewModelCache.CacheViewModel(paneContent);
			return paneContent;
		}
	}
}
