/*
 * A default, read-level command for Organization entities that opens the organization workspace
 * for the command's DevianceContextEntityId. The framework overload forwards to the bool overload
 * and ignores its result.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [DefaultCommand]
    public class OrganizationCommandsOpenOrganizationCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            this.Execute(contextViewModel);
        }

        /// <summary>
        /// The view model argument is not used; the id comes from the command itself, and the
        /// workspace service's result is returned.
        /// </summary>
        public bool Execute(ViewModel contextViewModel)
        {
            return WorkspaceService.OpenOrganizationWorkspace(this.DevianceContextEntityId);
        }
    }
}
