/*
 * Supplies the confirmation caption and question for deleting the symbol of a use case
 * generalization link, using keys of its own. A localized value starting with "@" is replaced by
 * built-in English text, and the question names the link's UseCaseGeneralization. DeleteViewModel
 * is not overridden here, so what is removed is left to DeleteViewCmd. CanExecute and Execute only
 * forward to the base.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1900)]
    [PopupCommand]
    public class UseCaseGeneralizationLinkViewDeleteSymbolCommand : DeleteViewCmd<UseCaseGeneralizationLinkViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(UseCaseGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("UseCaseGeneralizationLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(UseCaseGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("UseCaseGeneralizationLinkViewDeleteSymbolCommand_ConfirmQuestion");

            // Only the "@" prefix triggers the default; other localized text is formatted as
            // found.
            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // For a generalization named "Checkout" the default template yields "Are you sure you
            // want to delete Checkout?".
            return string.Format(confirmationQuestion, contextViewModel.UseCaseGeneralization.Name);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(UseCaseGeneralizationLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(UseCaseGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}
