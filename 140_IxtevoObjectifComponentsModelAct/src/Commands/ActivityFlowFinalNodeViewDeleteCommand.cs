/*
 * Deletes a flow final node after the user confirms. The caption and question are localized by
 * key, and each falls back to an English string when the lookup starts with '@'. The question
 * shows the activity element's name. DeleteViewModel removes that element through ViewModelService
 * and keeps the caller's async choice. Execute, CanExecute and GetExecuteAsync only call
 * DeleteViewCmd.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(900)]
    public class ActivityFlowFinalNodeViewDeleteCommand : DeleteViewCmd<ActivityFlowFinalNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityFlowFinalNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityFlowFinalNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityFlowFinalNodeViewModel contextViewModel, object contextView)
        {
            // Any lookup result beginning with '@' becomes 'Delete element'.
            string confirmCaption = LocalizationService.Localize("ActivityFlowFinalNodeViewDeleteCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityFlowFinalNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityFlowFinalNodeViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?";

            // For example, an element named 'Stop branch' gives 'Are you sure you want to delete
            // Stop branch?'. ActivityElement must be set before this runs.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityFlowFinalNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActivityFlowFinalNodeViewModel contextViewModel, bool executeAsync)
        {
            // The activity element is passed to the service rather than contextViewModel, and
            // executeAsync is forwarded unchanged.
            ViewModelService.DeleteViewModel(contextViewModel.ActivityElement, executeAsync);
        }

    }
}
