using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Represents the command that lets the user delete a SystemQueryReference.
    /// </summary>
    [CommandPosition(500)]
    public class SystemQueryReferenceViewDeleteCommand : DeleteViewCmd<SystemQueryReferenceViewModel>
    {
        #region Protected Methods

        /// <summary>
        /// Calculates the caption text of the question dialog which will be shown for confirmation.
        /// </summary>
        protected override string GetConfirmCaption(
            SystemQueryReferenceViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is treated as a missing localization, and the English
            // caption is used instead.
            string caption = LocalizationService.Localize("SystemQueryReferenceViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete Query Reference";
            }
            return caption;
        }

        /// <summary>
        /// Calculates the question text of the dialog which will be shown for confirmation.
        /// </summary>
        protected override string GetConfirmQuestion(
            SystemQueryReferenceViewModel contextViewModel, object contextView)
        {
            // The localized or fallback question must contain a {0} placeholder, which is filled
            // with the reference's name.
            string message = LocalizationService.Localize("SystemQueryReferenceViewDeleteCommand_ConfirmQuestion");
            if (message.StartsWith("@"))
            {
                message = "Are you sure you want to delete the query reference {0}?";
            }
            message = string.Format(message, contextViewModel.Name);
            return message;
        }
        #endregion Protected Methods
    }
}
