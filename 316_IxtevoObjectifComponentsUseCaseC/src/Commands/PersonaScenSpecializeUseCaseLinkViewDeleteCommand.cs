/*
 * Confirms and deletes the relationship behind a persona-scenario specialize link in a use case
 * diagram. The base DeleteViewCmd drives the flow. This class supplies localized confirmation
 * texts with English fallbacks, and it sends the deletion to the relationship object held by the
 * view model rather than to the view model itself. Enablement and the async choice stay as the
 * base class defines them.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2100)]
    public class PersonaScenSpecializeUseCaseLinkViewDeleteCommand : DeleteViewCmd<PersonaScenSpecializeUseCaseLinkViewModel>
    {
        protected override bool GetExecuteAsync(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize(
                "PersonaScenSpecializeUseCaseLinkViewDeleteCommand_ConfirmCaption");
            // A localized caption that begins with "@" is replaced by the built-in English text.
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
                "PersonaScenSpecializeUseCaseLinkViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // The relationship name fills {0}; a name "Login" gives "Are you sure you want to
            // delete Login?".
            return string.Format(question, contextViewModel.PersonaScenSpecializeUseCaseRshp.Name);
        }
        public override void Execute(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        /// <summary>
        /// This override is what separates the command from the RemoveSymbol command for the same
        /// link, which keeps the base DeleteViewModel.
        /// </summary>
        public override void DeleteViewModel(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel.PersonaScenSpecializeUseCaseRshp,
                executeAsync);
        }
    }
}
