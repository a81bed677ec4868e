/*
 * Deletes a decision node after confirmation. The caption and question are looked up by key, and
 * English text is used when the lookup returns a string starting with '@'. DeleteViewModel removes
 * the node's activity element through ViewModelService rather than the view model passed in, and
 * forwards the async flag unchanged. Execute, CanExecute and GetExecuteAsync add nothing to
 * DeleteViewCmd.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(900)]
    public class ActivityDecisionNodeViewDeleteCommand : DeleteViewCmd<ActivityDecisionNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityDecisionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityDecisionNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityDecisionNodeViewModel contextViewModel, object contextView)
        {
            // Any result that begins with '@' is swapped for 'Delete element'.
            string confirmCaption = LocalizationService.Localize("ActivityDecisionNodeViewDeleteCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityDecisionNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityDecisionNodeViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?";

            // The element name fills {0}. For example, 'Approved' gives 'Are you sure you want to
            // delete Approved?'. ActivityElement must be non-null.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityDecisionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActivityDecisionNodeViewModel contextViewModel, bool executeAsync)
        {
            // Deletion targets ActivityElement, not contextViewModel itself, and the caller's
            // executeAsync value passes straight through.
            ViewModelService.DeleteViewModel(contextViewModel.ActivityElement, executeAsync);
        }

    }
}
