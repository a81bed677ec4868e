/*
 * Removes a persona-scenario link symbol after confirmation. It keeps the base DeleteViewCmd's
 * GetExecuteAsync, CanExecute, Execute and DeleteViewModel behaviour. It adds only a localized
 * caption and question, each falling back to English when the localized text starts with "@".
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Unlike the node and specialize-link RemoveSymbol commands, this class carries no
    /// PopupCommand attribute, and its Delete counterpart overrides DeleteViewModel while it does
    /// not.
    /// </summary>
    [CommandPosition(2400)]
    public class PersonaScenarioLinkViewRemoveSymbolCommand : DeleteViewCmd<PersonaScenarioLinkViewModel>
    {
        protected override bool GetExecuteAsync(PersonaScenarioLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(PersonaScenarioLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(PersonaScenarioLinkViewModel contextViewModel,
            object contextView)
        {
            string caption = LocalizationService.Localize(
                "PersonaScenarioLinkViewRemoveSymbolCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }
        protected override string GetConfirmQuestion(PersonaScenarioLinkViewModel contextViewModel,
            object contextView)
        {
            string question = LocalizationService.Localize(
                "PersonaScenarioLinkViewRemoveSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // The relationship name fills {0}: a name "Plans" gives "Are you sure you want to
            // delete Plans?". A localized question without {0} is returned as it is, and the name
            // is ignored.
            return string.Format(question, contextViewModel.PersonaScenarioRshp.Name);
        }
        public override void Execute(PersonaScenarioLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
