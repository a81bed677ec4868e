/*
 * Loads the description of a newly selected mail into its project mailbox. It climbs from the
 * selected MailViewModel through its MailboxViewModel parent to the ProjectMailboxViewModel. Any
 * missing or differently typed link stops the work. The description comes from the
 * GetMailDescription service operation, is parented to the project mailbox and stored as
 * SelectedMailDescription. Every path returns Unhandled, so other handlers still receive the
 * selection change.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class MailViewShowContentStateMachine : SelectStateMachine
    {
        protected string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService"; } }
        protected string OperationId { get { return "GetMailDescription"; } }

        [SemanticEventHandler(SemanticEvents.SelectionChanged)]
        public override HandlerResponse SelectionChanged(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            MailViewModel selectedMailViewModel = semanticEventParams.ViewModel as MailViewModel;
            if (selectedMailViewModel == null)
            {
                return HandlerResponse.Unhandled;
            }

            MailboxViewModel mailboxViewModel = selectedMailViewModel.ParentViewModel as MailboxViewModel;
            if (mailboxViewModel == null)
            {
                return HandlerResponse.Unhandled;
            }

            ProjectMailboxViewModel projectMailboxViewModel = mailboxViewModel.ParentViewModel as ProjectMailboxViewModel;
            if (projectMailboxViewModel == null)
            {
                return HandlerResponse.Unhandled;
            }

            // Skips the service call when the shown description already belongs to the same
            // entity, compared while ignoring version, so reselecting a mail does not reload it.
            if (projectMailboxViewModel.SelectedMailDescription != null &&
                projectMailboxViewModel.SelectedMailDescription.EntityId != null &&
                projectMailboxViewModel.SelectedMailDescription.EntityId.EqualsIgnoreVersion(selectedMailViewModel.EntityId))
            {
                return HandlerResponse.Unhandled;
            }

            // The selected mail is passed as both of the first two view model arguments and as the
            // only parameter element.
            var mailDescriptionViewModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                selectedMailViewModel,
                selectedMailViewModel,
                new[] 
                { 
                    selectedMailViewModel 
                }) as MailDescriptionViewModel;

            if (mailDescriptionViewModel != null)
            {
                mailDescriptionViewModel.SetParentViewModel(projectMailboxViewModel);
            }

            // Assigned even when the result is not a MailDescriptionViewModel, in which case the
            // cast yields null and the previous description is cleared.
            projectMailboxViewModel.SelectedMailDescription = mailDescriptionViewModel;

            return HandlerResponse.Unhandled;
        }
    }
}
