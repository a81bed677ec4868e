/*
 * Removes a persona-scenario node symbol from the diagram after confirmation and is marked as a
 * popup command. All enablement, execution and deletion logic comes from the base DeleteViewCmd.
 * The class supplies a localized caption and question, each replaced by English text when the
 * localized result starts with "@".
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1200)]
    [PopupCommand()]
    public class PersonaScenarioNodeViewRemoveSymbolCommand : DeleteViewCmd<PersonaScenarioNodeViewModel>
    {
        /// <summary>
        /// GetExecuteAsync, CanExecute and Execute only call the base versions.
        /// </summary>
        protected override bool GetExecuteAsync(PersonaScenarioNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(PersonaScenarioNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(PersonaScenarioNodeViewModel contextViewModel,
            object contextView)
        {
            string caption = LocalizationService.Localize(
                "PersonaScenarioNodeViewRemoveSymbolCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }
        protected override string GetConfirmQuestion(PersonaScenarioNodeViewModel contextViewModel,
            object contextView)
        {
            string question = LocalizationService.Localize(
                "PersonaScenarioNodeViewRemoveSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // The name comes from the node's PersonaScenario, not from a relationship; a scenario
            // named "Onboarding" gives "Are you sure you want to delete Onboarding?".
            return string.Format(question, contextViewModel.PersonaScenario.Name);
        }
        public override void Execute(PersonaScenarioNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
