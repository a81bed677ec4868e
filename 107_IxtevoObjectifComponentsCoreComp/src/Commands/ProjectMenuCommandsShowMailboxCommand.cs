/*
 * Adds a mailbox entry to the backstage project menu at position 100, and the command is declared
 * to need read access. The command name is derived from the base name through the backstage menu
 * service, which takes the project stereotype into account. Execute passes to the base class, and
 * ShowView opens a non-null mailbox view model in the document content host. IsVisible is not
 * overridden here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuCommandsShowMailboxCommand : ProceedToNextViewCmd<ViewModel, ProjectMailboxViewModel>
    {
        /// <summary>
        /// The name is rebuilt from base.Name on every read and is not cached.
        /// </summary>
        public override string Name
        {
            get
            {
                return BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void ShowView(ProjectMailboxViewModel viewModelToShow)
        {
            if (viewModelToShow != null)
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
        }

        /// <summary>
        /// Allows execution if the context grants read access, the active database user is an
        /// administrator, or the user is admin in the workspace context. The null checks let a
        /// missing context or user fall through to the next condition instead of throwing.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return (contextViewModel != null && contextViewModel.HasReadAccessKind)
                || (CoreViewServices.ApplicationService.ActiveDatabaseUser != null
                    && CoreViewServices.ApplicationService.ActiveDatabaseUser.IsAdministrator)
                    || CoreViewServices.WorkspaceService.CurrentUserIsAdminInContext();
        }
    }
}
