using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/> opens a content
    /// in the output pane of the active workspace.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(500)]
    public class WorkspaceViewOpenOutputPaneCommand : ViewModelCommand<WorkspaceViewModel>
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
                var outputRootPane = ApplicationService.ActiveWorkspace.ToWorkspaceViewModel().GetOrCreateContentContainerPane();
                if (!outputRootPane.WorkspacePanes.Any(p => p.PaneKind == WorkspacePaneKind.Output))
                {
                    ViewModelCache.CacheViewModel(outputRootPane.CreateWorkspacePane(WorkspacePaneKind.Output));
                }
            }
        }

        /// <summary>
        /// This method opens the <paramref name="contentViewModel"/> in the output pane of the active workspace.
        /// If the content is already shown there, the existing pane content is returned.
        /// </summary>
        /// <param name="contextViewModel">The contents of this <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/></param>
        /// <param name="contentViewModel">The content to show in the output pane</param>
        /// <param name="contextView">The context view</param>
        /// <returns>The pane content holding the <paramref name="contentViewModel"/></returns>
        public WorkspacePaneContentViewModel Init(WorkspaceViewModel contextViewModel, ViewModel contentViewModel, object contextView)
        {
            // The target is the active workspace, not contextViewModel, so the content lands in
            // the active workspace even when another workspace runs the command.
            var workspaceViewModelForComponentContents = ApplicationService.ActiveWorkspace.ToWorkspaceViewModel();

            var outputRootPane = workspaceViewModelForComponentContents.GetOrCreateContentContainerPane();

            var contentPane = outputRootPane.WorkspacePanes.FirstOrDefault(p => p.PaneKind == WorkspacePaneKind.Output);

            if (contentPane != null)
            {
                // search the content of OutputPanes for either already an outputviewmodel or the contentviewmodel in question
                if (contentViewModel is OutputViewModel)
                {
                    var existingOutputPaneContent = contentPane.WorkspacePaneContents.FirstOrDefault(c => c.Content is OutputViewModel);

                    if (existingOutputPaneContent != null)
                    {
                        return existingOutputPaneContent;
                    }
                }
                else
                {
                    // Other contents are matched by reference, so the same view model is never
                    // added twice.
                    var existingContentPaneContent = contentPane.WorkspacePaneContents.FirstOrDefault(c => c.Content == contentViewModel);

                    if (existingContentPaneContent != null)
                    {
                        return existingContentPaneContent;
                    }
                }
            }
            else
            {
                // The output pane is created lazily inside the content container the first time it
                // is needed.
                contentPane = outputRootPane.CreateWorkspacePane(WorkspacePaneKind.Output);
                ViewModelCache.CacheViewModel(contentPane);
            }
            
            // A new pane content is created both when the output pane has just been created and
            // when no match was found.
            var paneContent = contentPane.CreatePaneContent(contentViewModel);
            ViewModelCache.CacheViewModel(paneContent);

            return paneContent;
        }
    }

}
