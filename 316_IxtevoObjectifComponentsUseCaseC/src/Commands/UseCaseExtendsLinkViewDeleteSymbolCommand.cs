/*
 * Supplies the confirmation texts for deleting the symbol of a use case extends link. Caption and
 * question are localized under this command's keys, and any value starting with "@" is replaced by
 * built-in English text. The question is completed with the name of the link's
 * ExtendsRelationship. DeleteViewModel is not overridden, and CanExecute and Execute forward to
 * the base, so DeleteViewCmd decides when these texts are used and what is deleted.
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
    public class UseCaseExtendsLinkViewDeleteSymbolCommand : DeleteViewCmd<UseCaseExtendsLinkViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(UseCaseExtendsLinkViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("UseCaseExtendsLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(UseCaseExtendsLinkViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("UseCaseExtendsLinkViewDeleteSymbolCommand_ConfirmQuestion");

            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // With the default template and a relationship named "Validate input", the result is
            // "Are you sure you want to delete Validate input?".
            return string.Format(confirmationQuestion, contextViewModel.ExtendsRelationship.Name);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(UseCaseExtendsLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(UseCaseExtendsLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}
