/*
 * Deletes an activity final node after confirmation. The caption and question come from
 * localization keys and are replaced by English defaults when a lookup begins with '@'. The
 * question embeds the activity element's name. DeleteViewModel passes that element, not the node
 * view model, to ViewModelService together with the async flag. The remaining overrides only call
 * DeleteViewCmd.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(900)]
    public class ActivityFinalNodeViewDeleteCommand : DeleteViewCmd<ActivityFinalNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityFinalNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityFinalNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityFinalNodeViewModel contextViewModel, object contextView)
        {
            // A caption starting with '@' is replaced by 'Delete element'.
            string confirmCaption = LocalizationService.Localize("ActivityFinalNodeViewDeleteCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityFinalNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityFinalNodeViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?";

            // For example, the name 'End' gives 'Are you sure you want to delete End?'. A null
            // ActivityElement throws here before any dialog text exists.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityFinalNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActivityFinalNodeViewModel contextViewModel, bool executeAsync)
        {
            // The activity element is what gets deleted. executeAsync is whatever the base
            // decided, passed on unchanged.
            ViewModelService.DeleteViewModel(contextViewModel.ActivityElement, executeAsync);
        }

    }
}
