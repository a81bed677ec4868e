/*
 * A default, read-level command for Project entities that opens the project workspace for
 * DevianceContextEntityId. The framework overload shows a busy cursor while the workspace opens
 * and then resets it.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [DefaultCommand]
    public class ProjectCommandsOpenProjectCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The override is keyed to the context view model's runtime type.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, contextViewModel.GetType());
                this.Execute(contextViewModel);
            }
            finally
            {
                // Running in finally resets the cursor even when opening the workspace throws, so
                // it cannot stay busy.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public bool Execute(ViewModel contextViewModel)
        {
            return WorkspaceService.OpenProjectWorkspace(this.DevianceContextEntityId);
        }
    }
}
