/*
 * Confirms and carries out deletion of a use case generalization link by deleting the link's
 * UseCaseGeneralization object instead of the link view. The caption and question are localized
 * under this command's keys. Built-in English text replaces any value that starts with "@". The
 * question is filled with the generalization's name. CanExecute and Execute only forward to
 * DeleteViewCmd, which decides when the texts are requested and when DeleteViewModel is called.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2000)]
    public class UseCaseGeneralizationLinkViewDeleteCommand : DeleteViewCmd<UseCaseGeneralizationLinkViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(UseCaseGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("UseCaseGeneralizationLinkViewDeleteCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(UseCaseGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("UseCaseGeneralizationLinkViewDeleteCommand_ConfirmQuestion");

            // Localized text without the "@" prefix is used directly as the format template.
            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // The name replaces {0}: "Checkout" gives "Are you sure you want to delete Checkout?"
            // with the default text; a localized template using {1} or higher makes string.Format
            // throw FormatException.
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

        public override void DeleteViewModel(UseCaseGeneralizationLinkViewModel contextViewModel, bool executeAsync)
        {
            // Removes the UseCaseGeneralization behind the link rather than the link view model,
            // with null as the last argument.
            ViewModelService.DeleteViewModel(contextViewModel.UseCaseGeneralization, executeAsync, null);
        }

        #endregion
    }
}
