/*
 * Removes a context actor link symbol as a popup command built on DeleteViewCmd. Its confirmation
 * texts come from its own localization keys, with built-in English fallbacks when the localized
 * value starts with "@". Unlike the delete command, it does not override DeleteViewModel, so the
 * base command decides what is removed. Every other override only forwards to the base.
 */
using System.ComponentModel.Composition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [PopupCommand]
    [CommandPosition(2300)]
    public class ContextActorLinkViewRemoveSymbolCommand : DeleteViewCmd<ContextActorLinkViewModel>
    {

        protected override bool GetExecuteAsync(ContextActorLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ContextActorLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(
           ContextActorLinkViewModel contextViewModel, object contextView)
        {
            // Uses the RemoveSymbol keys, so these texts can be localized apart from the delete
            // command's texts even though the English fallbacks are identical.
            var si = LocalizationService.Localize("ContextActorLinkViewRemoveSymbolCommand_ConfirmCaption");
            if (si.StartsWith("@"))
            {
                si = "Delete element";
            }
            return si;
        }

        protected override string GetConfirmQuestion(
            ContextActorLinkViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("ContextActorLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // The link's Name fills {0} of whichever text was chosen above.
            return String.Format(question, contextViewModel.Name);
        }

        public override void Execute(ContextActorLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
