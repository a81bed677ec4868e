/*
 * Deletes an initial node after the user confirms. Caption and question text are looked up by key,
 * and English defaults replace any lookup that begins with '@'. The question shows the activity
 * element's name. DeleteViewModel removes that element through ViewModelService instead of the
 * view model given, forwarding executeAsync. The remaining overrides only delegate to
 * DeleteViewCmd.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(900)]
    public class ActivityInitialNodeViewDeleteCommand : DeleteViewCmd<ActivityInitialNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityInitialNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityInitialNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityInitialNodeViewModel contextViewModel, object contextView)
        {
            // Text starting with '@' is swapped for 'Delete element'.
            string confirmCaption = LocalizationService.Localize("ActivityInitialNodeViewDeleteCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityInitialNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityInitialNodeViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?";

            // For example, the name 'Start' gives 'Are you sure you want to delete Start?'. A null
            // ActivityElement throws before the text is built.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityInitialNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActivityInitialNodeViewModel contextViewModel, bool executeAsync)
        {
            // ActivityElement is the target of the delete, and the async flag passes through as
            // received.
            ViewModelService.DeleteViewModel(contextViewModel.ActivityElement, executeAsync);
        }

    }
}
