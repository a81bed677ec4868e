/*
 * Confirms and deletes the persona-scenario relationship behind a diagram link. DeleteViewCmd runs
 * the flow. This class provides the caption and the question, each taken from localization and
 * replaced by English text when the result starts with "@". It also routes the deletion to
 * PersonaScenarioRshp instead of to the link's view model.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2300)]
    public class PersonaScenarioLinkViewDeleteCommand : DeleteViewCmd<PersonaScenarioLinkViewModel>
    {
        /// <summary>
        /// Here and in CanExecute and Execute, the overrides only forward to the base and leave its
        /// behaviour intact.
        /// </summary>
        protected override bool GetExecuteAsync(PersonaScenarioLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(PersonaScenarioLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(PersonaScenarioLinkViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize(
                "PersonaScenarioLinkViewDeleteCommand_ConfirmCaption");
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
                "PersonaScenarioLinkViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // The relationship name fills {0}; with a name "Uses" the question reads "Are you sure
            // you want to delete Uses?".
            return string.Format(question, contextViewModel.PersonaScenarioRshp.Name);
        }
        public override void Execute(PersonaScenarioLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        public override void DeleteViewModel(PersonaScenarioLinkViewModel contextViewModel, bool executeAsync)
        {
            // The executeAsync flag is passed on unchanged, so the sync or async choice made by
            // the caller is kept.
            ViewModelService.DeleteViewModel(contextViewModel.PersonaScenarioRshp,
                executeAsync);
        }
    }
}
