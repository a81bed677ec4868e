/*
 * Configures the framework's delete command for system context diagram reference views by
 * supplying the confirmation caption and question, each taken from localization with an English
 * fallback. Deletion, the async choice and enablement stay with the DeleteViewCmd base, because
 * the remaining overrides only call the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(600)]
    public class SystemContextDiagramReferenceViewDeleteCommand : DeleteViewCmd<SystemContextDiagramReferenceViewModel>
    {
        #region Protected methods
        protected override bool GetExecuteAsync(SystemContextDiagramReferenceViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(SystemContextDiagramReferenceViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(SystemContextDiagramReferenceViewModel contextViewModel, object contextView)
        {
            // A localized caption that starts with "@" is taken as a missing resource, so the
            // fixed English caption replaces it.
            string caption = LocalizationService.Localize("SystemContextDiagramReferenceViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@")) caption = "Delete System Context Diagram Reference";
            return caption;
        }

        protected override string GetConfirmQuestion(SystemContextDiagramReferenceViewModel contextViewModel, object contextView)
        {
            string confirm = LocalizationService.Localize("SystemContextDiagramReferenceViewDeleteCommand_ConfirmQuestion");
            // The same "@" rule applies to the question text before it is formatted.
            if (confirm.StartsWith("@")) confirm = "Are you sure you want to delete the system context diagram reference {0}?";
            // The {0} placeholder receives the view model's Name, so a reference named "Context A"
            // gives "...system context diagram reference Context A?".
            return string.Format(confirm, contextViewModel.Name);
        }
        #endregion
        #region Public methods
        public override void Execute(SystemContextDiagramReferenceViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        #endregion
    }
}
