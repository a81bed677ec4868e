/*
 * Supplies the confirmation caption and question for deleting an actor generalization link's
 * symbol, under keys separate from the non-symbol delete command. As elsewhere, a localized value
 * starting with "@" is replaced by built-in English text, and the question names the link's
 * ActorGeneralization. DeleteViewModel is not overridden here, so what gets removed is decided by
 * DeleteViewCmd. CanExecute and Execute only forward to the base.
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
    public class ActorGeneralizationLinkViewDeleteSymbolCommand : DeleteViewCmd<ActorGeneralizationLinkViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(ActorGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("ActorGeneralizationLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(ActorGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("ActorGeneralizationLinkViewDeleteSymbolCommand_ConfirmQuestion");

            // Localized text without the "@" prefix is used as the format template unchanged, even
            // if it has no {0}.
            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // For a generalization named "Operator" the default template yields "Are you sure you
            // want to delete Operator?".
            return string.Format(confirmationQuestion, contextViewModel.ActorGeneralization.Name);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(ActorGeneralizationLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(ActorGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}
