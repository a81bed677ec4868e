/*
 * Opens the project mailbox as a command on Project entities, and Execute passes straight to the
 * base class. ShowView puts a non-null mailbox view model into the document content host.
 * IsVisible returns CanExecute, so the command is hidden whenever it cannot run.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// The entity type is named by a full type name string, not a type reference.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ProjectCommandsShowMailboxCommand : GenericProceedToNextViewCmd<ProjectMailboxViewModel>, IGenericConfigurableCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// A null view model is skipped, so no empty document is opened.
        /// </summary>
        protected override void ShowView(ProjectMailboxViewModel viewModelToShow)
        {
            if (viewModelToShow != null)
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
        }

        /// <summary>
        /// Any one of three short-circuited checks is enough: read access on a non-null context, an
        /// active database user who is an administrator, or admin rights in the workspace context.
        /// For example, a null context still passes when CurrentUserIsAdminInContext is true.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return (contextViewModel != null && contextViewModel.HasReadAccessKind) || (CoreViewServices.ApplicationService.ActiveDatabaseUser != null
                && CoreViewServices.ApplicationService.ActiveDatabaseUser.IsAdministrator) || CoreViewServices.WorkspaceService.CurrentUserIsAdminInContext();
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }
    }
}
