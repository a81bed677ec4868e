/*
 * Removes a persona-scenario specialize link symbol after confirmation and is marked as a popup
 * command. Unlike the Delete command for the same link, it does not override DeleteViewModel, so
 * the base DeleteViewCmd's deletion is used. The class only supplies localized confirmation texts
 * with English fallbacks.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2200)]
    [PopupCommand()]
    public class PersonaScenSpecializeUseCaseLinkViewRemoveSymbolCommand : DeleteViewCmd<PersonaScenSpecializeUseCaseLinkViewModel>
    {
        /// <summary>
        /// This override and the CanExecute and Execute overrides only forward to the base class,
        /// so its behaviour is unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel,
            object contextView)
        {
            string caption = LocalizationService.Localize(
                "PersonaScenSpecializeUseCaseLinkViewRemoveSymbolCommand_ConfirmCaption");
            // A localized caption starting with "@" falls back to the fixed English text.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }
        protected override string GetConfirmQuestion(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel,
            object contextView)
        {
            string question = LocalizationService.Localize(
                "PersonaScenSpecializeUseCaseLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // Format inserts the relationship name at {0}, so a name "Refines" yields "Are you
            // sure you want to delete Refines?".
            return string.Format(question, contextViewModel.PersonaScenSpecializeUseCaseRshp.Name);
        }
        public override void Execute(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
