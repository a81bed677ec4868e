using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Command to show the import menu view of an organization.
    /// </summary>
    [CommandPosition(400), CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationMenuViewShowImportMenuViewCommand : ViewModelCommand<OrganizationMenuViewModel>
    {
        /// <summary>
        /// Set the main ViewModels current menu to <see cref="OrganizationMenuViewModel.OrganizationImportMenu"/>.
        /// </summary>
        public override void Execute(OrganizationMenuViewModel contextViewModel, object contextView)
        {
            ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.OrganizationImportMenu;
        }

        /// <summary>
        /// The menu switch is blocked while the organization is marked for deletion, so no import
        /// can start on an organization that is about to go away.
        /// </summary>
        public override bool CanExecute(OrganizationMenuViewModel contextViewModel) => !contextViewModel.IsDeletePending;
    }
    /// <summary>
    /// Command to show the export menu view of an organization.
    /// </summary>
    [CommandPosition(500), CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationMenuViewShowExportMenuViewCommand : ViewModelCommand<OrganizationMenuViewModel>
    {
        /// <summary>
        /// Set the main ViewModels current menu to <see cref="OrganizationMenuViewModel.OrganizationExportMenu"/>.
        /// </summary>
        public override void Execute(OrganizationMenuViewModel contextViewModel, object contextView)
        {
            ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.OrganizationExportMenu;
        }

        /// <summary>
        /// Disabled while a delete is pending, the same as the import and share commands, so no
        /// export is offered for an organization being removed.
        /// </summary>
        public override bool CanExecute(OrganizationMenuViewModel contextViewModel) => !contextViewModel.IsDeletePending;
    }
    /// <summary>
    /// Command to show the share menu view of an organization.
    /// </summary>
    [CommandPosition(600), CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationMenuViewShowShareMenuViewCommand : ViewModelCommand<OrganizationMenuViewModel>
    {
        /// <summary>
        /// Set the main ViewModels current menu to <see cref="OrganizationMenuViewModel.OrganizationShareMenu"/>.
        /// </summary>
        public override void Execute(OrganizationMenuViewModel contextViewModel, object contextView)
        {
            ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.OrganizationShareMenu;
        }

        /// <summary>
        /// Sharing is refused while the organization awaits deletion; this condition is the only
        /// one checked besides the view access right.
        /// </summary>
        public override bool CanExecute(OrganizationMenuViewModel contextViewModel) => !contextViewModel.IsDeletePending;
    }
}
