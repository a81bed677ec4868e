/*
 * Configures the framework's delete command for goal diagram reference views by supplying the
 * confirmation caption and question, each taken from localization with a built-in English
 * fallback. The deletion itself, the async choice and enablement stay with the DeleteViewCmd base,
 * because every other override here simply calls the base unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(600)]
    public class GoalDiagramReferenceViewDeleteCommand : DeleteViewCmd<GoalDiagramReferenceViewModel>
    {
        #region Protected methods
        protected override bool GetExecuteAsync(GoalDiagramReferenceViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(GoalDiagramReferenceViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(GoalDiagramReferenceViewModel contextViewModel, object contextView)
        {
            // A localized result that starts with "@" is taken as a missing resource, so the fixed
            // English caption is used in its place.
            string caption = LocalizationService.Localize("GoalDiagramReferenceViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@")) caption = "Delete Goal Diagram Reference";
            return caption;
        }

        protected override string GetConfirmQuestion(GoalDiagramReferenceViewModel contextViewModel, object contextView)
        {
            string confirm = LocalizationService.Localize("GoalDiagramReferenceViewDeleteCommand_ConfirmQuestion");
            if (confirm.StartsWith("@")) confirm = "Are you sure you want to delete the goal diagram reference {0}?";
            // The {0} placeholder receives the view model's Name, so a reference named "Main"
            // gives "...goal diagram reference Main?".
            return string.Format(confirm, contextViewModel.Name);
        }
        #endregion
        #region Public methods
        public override void Execute(GoalDiagramReferenceViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        #endregion
    }
}
