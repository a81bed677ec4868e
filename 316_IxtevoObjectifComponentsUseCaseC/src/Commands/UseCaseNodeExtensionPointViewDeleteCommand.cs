/*
 * Supplies the confirmation caption and question for deleting an extension point shown on a use
 * case node. Both texts are localized under this command's keys, and built-in English text
 * replaces any value starting with "@". Unlike the link commands, the question uses the extension
 * point view model's own Name rather than a related element's. Deletion itself, CanExecute and
 * Execute are all left to DeleteViewCmd.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(300)]
    public class UseCaseNodeExtensionPointViewDeleteCommand : DeleteViewCmd<UseCaseNodeExtensionPointViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(UseCaseNodeExtensionPointViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("UseCaseNodeExtensionPointViewDeleteCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(UseCaseNodeExtensionPointViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("UseCaseNodeExtensionPointViewDeleteCommand_ConfirmQuestion");

            // Only the "@" prefix selects the default; other localized text is formatted as found.
            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // An extension point named "Payment failed" gives "Are you sure you want to delete
            // Payment failed?" with the default template; a localized template using {1} or higher
            // makes string.Format throw FormatException.
            return string.Format(confirmationQuestion, contextViewModel.Name);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(UseCaseNodeExtensionPointViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(UseCaseNodeExtensionPointViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}
