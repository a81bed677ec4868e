/*
 * Supplies the confirmation texts for deleting the symbol of a use case includes link, under keys
 * separate from the non-symbol delete command. Any localized value starting with "@" is swapped
 * for built-in English text. The question is completed with the link's IncludesRelationship name.
 * With no DeleteViewModel override, and with CanExecute and Execute forwarding to the base,
 * DeleteViewCmd decides what is deleted and when.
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
    public class UseCaseIncludesLinkViewDeleteSymbolCommand : DeleteViewCmd<UseCaseIncludesLinkViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("UseCaseIncludesLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("UseCaseIncludesLinkViewDeleteSymbolCommand_ConfirmQuestion");

            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // A relationship named "Log in" gives "Are you sure you want to delete Log in?" with
            // the default template.
            return string.Format(confirmationQuestion, contextViewModel.IncludesRelationship.Name);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(UseCaseIncludesLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}
