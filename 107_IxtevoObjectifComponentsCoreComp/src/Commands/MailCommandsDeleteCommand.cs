/*
 * Deletes a mail through the server-side mail service's DeleteMail operation and then tidies the
 * selection of the project mailbox that shows it. After the delete, the command walks up from the
 * mail view model through its mailbox to the project mailbox. It clears the selected mail and its
 * description when they refer to the deleted entity. Confirmation texts come from localization
 * with English fallbacks, and the name offered for the element is the mail subject when one is
 * available.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Mail")]
    public class MailCommandsDeleteCommand : GenericDeleteViewCmd
    {
        private string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService";
            }
        }

        private string OperationId 
        {
            get
            {
                return "DeleteMail";
            }
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var localized = LocalizationService.Localize("MailCommandsDeleteCommand_ConfirmCaption");
            // When the localized caption starts with "@", the fixed English caption replaces it,
            // so such a value is never shown as the caption.
            if (localized.StartsWith("@"))
            {
                localized = "Delete Mail";
            }
            return localized;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var localized = LocalizationService.Localize("MailCommandsDeleteCommand_ConfirmQuestion");
            // Same "@" fallback rule as the caption, applied to the question text.
            if (localized.StartsWith("@"))
            {
                localized = "Are you sure you want to delete the e-mail?";
            }
            return localized;
        }

        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
        {
            // The delete runs first, with no additional input. The selection cleanup below only
            // happens after this call returns, so a throwing operation leaves the mailbox
            // selection untouched.
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>(), null);
            // The three casts must succeed in turn: mail, then a mailbox parent, then a project
            // mailbox grandparent. Any other parent chain ends the method with nothing else
            // changed.
            if (!(contextViewModel is MailViewModel mailViewModel))
            {
                return;
            }

            if (!(mailViewModel.ParentViewModel is MailboxViewModel mailBoxViewModel))
            {
                return;
            }

            if (!(mailBoxViewModel.ParentViewModel is ProjectMailboxViewModel projectMailBoxViewModel))
            {
                return;
            }

            // With no selected mail, the description is cleared unconditionally, even if it showed
            // a different mail.
            if (projectMailBoxViewModel.SelectedMail == null)
            {
                projectMailBoxViewModel.SelectedMailDescription = null;
                return;
            }
            
            // Ids are compared ignoring version, so a selection holding another version of the
            // deleted mail still matches. A different selected mail keeps both its selection and
            // its description.
            if (projectMailBoxViewModel.SelectedMail.EntityId != null &&
                projectMailBoxViewModel.SelectedMail.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId))
            {
                projectMailBoxViewModel.SelectedMail = null;
                projectMailBoxViewModel.SelectedMailDescription = null;
            }
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Mail and mail-description models supply their Subject. An empty or null subject
            // returns false instead of falling back to the generic extension lookup.
            if (contextViewModel is MailViewModel)
            {
                elementName = (contextViewModel as MailViewModel).Subject;
                return !string.IsNullOrEmpty(elementName);
            }
            else if (contextViewModel is MailDescriptionViewModel)
            {
                elementName = (contextViewModel as MailDescriptionViewModel).Subject;
                return !string.IsNullOrEmpty(elementName);
            }

            return ViewModelExtension.TryGetElementName(contextViewModel, this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always true for this command; the names and references for it come from
        /// TryGetElementNameAndReferences below.
        /// </summary>
        public override bool DeleteWithReferencesCheck { get { return true; } }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
