/*
 * Supplies the confirmation caption and question for deleting an activity diagram reference. Each
 * text comes from localization, with an English fallback. The execute, async and can-execute
 * overrides only delegate to the base delete command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(600)]
    public class ActivityDiagramReferenceViewDeleteCommand : DeleteViewCmd<ActivityDiagramReferenceViewModel>
    {
        protected override bool GetExecuteAsync(ActivityDiagramReferenceViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityDiagramReferenceViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityDiagramReferenceViewModel contextViewModel, object contextView)
        {
            var template = LocalizationService.Localize("ActivityDiagramReferenceViewDeleteCommand_ConfirmCaption");
            // A localized result that starts with "@" is replaced by the built-in English caption.
            if (template.StartsWith("@"))
            {
                template = "Delete Activity Diagram Reference";
            }

            return template;
        }

        protected override string GetConfirmQuestion(ActivityDiagramReferenceViewModel contextViewModel, object contextView)
        {
            var template = LocalizationService.Localize("ActivityDiagramReferenceViewDeleteCommand_ConfirmQuestion");
            // The same "@" check applies here. The chosen template must keep a {0} slot for the
            // name, and any higher placeholder makes string.Format throw.
            if (template.StartsWith("@"))
            {
                template = "Are you sure you want to delete the activity diagram reference {0}?";
            }

            return string.Format(template, contextViewModel.Name);
        }

        public override void Execute(ActivityDiagramReferenceViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
