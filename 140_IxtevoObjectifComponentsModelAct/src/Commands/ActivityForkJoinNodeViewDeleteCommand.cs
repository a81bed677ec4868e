/*
 * Deletes a fork/join node after confirmation. The caption and question come from localization
 * keys, with English defaults used whenever a lookup starts with '@'. The question names the
 * node's activity element. DeleteViewModel hands that element, not the node view model, to
 * ViewModelService along with the async flag. Execute, CanExecute and GetExecuteAsync add nothing
 * beyond DeleteViewCmd.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(900)]
    public class ActivityForkJoinNodeViewDeleteCommand : DeleteViewCmd<ActivityForkJoinNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityForkJoinNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityForkJoinNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
            // A caption beginning with '@' is replaced by 'Delete element'.
            string confirmCaption = LocalizationService.Localize("ActivityForkJoinNodeViewDeleteCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityForkJoinNodeViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?";

            // For example, the name 'Split' gives 'Are you sure you want to delete Split?'.
            // ActivityElement must be non-null.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActivityForkJoinNodeViewModel contextViewModel, bool executeAsync)
        {
            // The element is deleted, not the view model, and the executeAsync value from the base
            // is passed through.
            ViewModelService.DeleteViewModel(contextViewModel.ActivityElement, executeAsync);
        }

    }
}
