/*
 * Deletes an object node after confirmation. The caption and question are localized by key and
 * fall back to English text when a lookup starts with '@'. The question includes the activity
 * element's name. DeleteViewModel passes that element, not the node view model, to
 * ViewModelService with the caller's async flag. Execute, CanExecute and GetExecuteAsync only call
 * DeleteViewCmd.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(1000)]
    public class ActivityObjectNodeViewDeleteCommand : DeleteViewCmd<ActivityObjectNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityObjectNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityObjectNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            // A result beginning with '@' becomes 'Delete element'.
            string confirmCaption = LocalizationService.Localize("ActivityObjectNodeViewDeleteCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityObjectNodeViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?";

            // For example, an element named 'Invoice' gives 'Are you sure you want to delete
            // Invoice?'. A localized text that uses an index above {0} makes string.Format throw
            // FormatException.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActivityObjectNodeViewModel contextViewModel, bool executeAsync)
        {
            // The element is what gets deleted, and executeAsync is forwarded unchanged.
            ViewModelService.DeleteViewModel(contextViewModel.ActivityElement, executeAsync);
        }

    }
}
