/*
 * Opens the system browser pane for a project selected in the workspace, and is enabled only while
 * that project is the active one. Execute gets its view model from Init, which reuses a
 * SystemViewModel already registered for the project's entity id and otherwise builds a new one
 * and initializes it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
    [CommandPosition(100)]
    [WorkspaceMenuCommand("BrowserGroup", 20)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectViewCommandsShowSystemViewCommand : ProceedToNextViewCmd<ViewModel, SystemViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var nextViewModel = Init(contextViewModel, contextView);
            WpfViewService.PaneService.OpenBrowserPane(nextViewModel, false);
        }

        /// <summary>
        /// A null context disables the command. Otherwise the context's EntityId must be the
        /// workspace's active project.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return WorkspaceService.IsActiveProject(contextViewModel.EntityId);
        }

        /// <summary>
        /// The lookup key pairs the SystemViewData type with the project's entity id, so repeated
        /// calls for the same project can return the same instance. If something of another type is
        /// registered under that key, it is ignored and a fresh model is built.
        /// </summary>
        public SystemViewModel Init(ViewModel contextViewModel, object contextView)
        {
            SystemViewModel nextViewModel;

            if (ViewModelFactory.TryGetViewModel<ViewModel>(null, new ViewDataId(typeof(SystemViewData), contextViewModel.EntityId), out ViewModel nextVm))
            {
                nextViewModel = nextVm as SystemViewModel;
                if (nextViewModel != null)
                {
                    return nextViewModel;
                }
            }

            // A new model is given the project id through Init before InitializeViewModel runs.
            // InitializeViewModel registers the model with the factory and asks the service for
            // the last expanded element.
            nextViewModel = new SystemViewModel();
            nextViewModel.Init(contextViewModel.EntityId, null);
            nextViewModel.InitializeViewModel(null);

            return nextViewModel;
        }
    }
}
