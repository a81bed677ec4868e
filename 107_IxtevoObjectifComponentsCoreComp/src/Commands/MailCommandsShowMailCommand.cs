/*
 * Opens the detail of a mail inside the active project's mailbox pane, reusing an existing project
 * mailbox view model when the factory holds one. Execute finds the ProjectMailboxViewModel for the
 * active project, or queries a new one. SetMailDetail fetches the mail description through the
 * server's GetMailDescription operation and swaps it into the mailbox, and the pane service then
 * shows the mailbox as a document. The old description is removed from the view model factory
 * before the new one is attached, and the mail list selection moves to the matching mail. A wait
 * cursor covers the whole sequence and is reset in a finally block.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>Shows maildetail for mail.</summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Mail")]
    [DefaultCommand]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class MailCommandsShowMailCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Service name on the server side
        /// </summary>
        private string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService";
            }
        }

        /// <summary>
        /// Operation name on the server side
        /// </summary>
        private string OperationId
        {
            get
            {
                return "GetMailDescription";
            }
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // The wait cursor override is tied to ProjectMailboxViewModel, and the finally
                // block resets it even when a step throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProjectMailboxViewModel));

                var activeProject = WorkspaceService.GetActiveProject();
                var projectMailBox = GetProjectMailBox(activeProject);
                
                // An existing mailbox for the project is updated in place and reopened, so no
                // second mailbox view model is queried.
                if (projectMailBox != null)
                {
                    SetMailDetail(projectMailBox, contextViewModel);
                    WpfViewService.PaneService.OpenInDocumentContentHost(projectMailBox, true);
                    return;
                }

                // Only reached when the factory holds no mailbox for this project.
                OpenMailBoxAndShowMailDetail(activeProject, contextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        private void OpenMailBoxAndShowMailDetail(ViewModel activeProject, ViewModel contextViewModel)
        {
            var projectMailBox = InitProjectMailBoxAndSetDescription(activeProject, contextViewModel);
            WpfViewService.PaneService.OpenInDocumentContentHost(projectMailBox, true);
        }

        /// <summary>
        /// Get ProjectMailbox for active project
        /// </summary>
        /// <returns></returns>
        public ProjectMailboxViewModel GetProjectMailBox(ViewModel activeProject)
        {
            // Scans the factory's view models for mailboxes whose entity id equals the project's,
            // ignoring version. The first match wins, and null means no such mailbox exists yet.
            return ViewModelFactory.GetViewModels(cur => cur is ProjectMailboxViewModel
                && cur.EntityId != null
                && cur.EntityId.EqualsIgnoreVersion(activeProject.EntityId)).FirstOrDefault() as ProjectMailboxViewModel;
        }

        /// <summary>
        /// Create ProjectMailbox and set mail description to it.
        /// </summary>
        /// <returns></returns>
        public ProjectMailboxViewModel InitProjectMailBoxAndSetDescription(ViewModel activeProject, ViewModel contextViewModel)
        {
            // A new mailbox is queried for the project, and the mail detail is filled in before
            // the mailbox is returned for opening.
            var projectMailBox = ViewModelService.QueryViewModel<ProjectMailboxViewModel>(activeProject);
            SetMailDetail(projectMailBox, contextViewModel);
            return projectMailBox;
        }

        /// <summary>
        /// Set mail detail for given mail box.
        /// </summary>
        /// <param name="projectMailBox">projectMailBox to set mail detail</param>
        /// <param name="contextViewModel">mail detail which need to set to mailbox</param>
        public void SetMailDetail(ProjectMailboxViewModel projectMailBox, ViewModel contextViewModel)
        {
            // If the displayed description already belongs to this mail, nothing is fetched or
            // replaced and the list selection is left alone.
            if (MailMatchPredicate(projectMailBox.SelectedMailDescription, contextViewModel.EntityId))
            {
                return;
            }

            // The mail model is passed as context, as input and in the additional-input array. A
            // result that is not a MailDescriptionViewModel becomes null through the as cast.
            var newSelectedMailDescription = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    contextViewModel,
                    new[] { contextViewModel }
                ) as MailDescriptionViewModel;
            
            // A null result leaves the current description and selection as they were.
            if (newSelectedMailDescription == null)
            {
                return;
            }

            var oldSelectedMailDescription = projectMailBox.SelectedMailDescription;
            if (oldSelectedMailDescription != null)
            {
                // The previous description is taken out of the factory before the replacement is
                // assigned.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(oldSelectedMailDescription, true);
            }

            projectMailBox.SelectedMailDescription = newSelectedMailDescription;
            // The new description is attached under the project mailbox as its parent right after
            // being assigned.
            newSelectedMailDescription.SetParentViewModel(projectMailBox);
            
            // Select matching mail
            if (MailMatchPredicate(projectMailBox.SelectedMail, contextViewModel.EntityId))
            {
                return;
            }

            // When the list selection differs, the first mail in the mailbox with the same entity
            // id is selected. A missing Mailbox or no match sets SelectedMail to null.
            var newSelectedMail = projectMailBox.Mailbox == null
                ? null
                : projectMailBox.Mailbox.Mails.FirstOrDefault(m => MailMatchPredicate(m, contextViewModel.EntityId));

            projectMailBox.SelectedMail = newSelectedMail;
        }
        
        /// <summary>
        /// This is a null-safe id match. It returns false for a null model or a model without an
        /// entity id, and otherwise compares ids ignoring version.
        /// </summary>
        private bool MailMatchPredicate(ViewModel contextViewModel, EntityId matchEntityId)
        {
            return contextViewModel != null &&
                   contextViewModel.EntityId != null &&
                   contextViewModel.EntityId.EqualsIgnoreVersion(matchEntityId);
        }
    }
}
