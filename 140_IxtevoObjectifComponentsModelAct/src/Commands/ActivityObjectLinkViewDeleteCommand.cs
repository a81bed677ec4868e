/*
 * Deletes an object link from the activity diagram after the user confirms. The base delete flow
 * uses the caption and question built here, then calls DeleteViewModel, which hands the link's
 * ActivityFlow to the view model service so the underlying flow element is deleted.
 * GetExecuteAsync, CanExecute and Execute only forward to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(2100)]
    public class ActivityObjectLinkViewDeleteCommand : DeleteViewCmd<ActivityObjectLinkViewModel>
    {
        protected override bool GetExecuteAsync(ActivityObjectLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityObjectLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityObjectLinkViewModel contextViewModel, object contextView)
        {
            // A null lookup becomes an empty string through the concatenation; text starting with
            // "@" counts as an unresolved key and the English caption is used.
            string result = "" + LocalizationService.Localize("ActivityObjectLinkViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ActivityObjectLinkViewModel contextViewModel, object contextView)
        {
            // Localized or fallback text needs a {0} placeholder, because string.Format below
            // inserts the flow name there.
            string result = "" + LocalizationService.Localize("ActivityObjectLinkViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // For a flow named "feed" with the fallback text, this returns "Are you sure you want
            // to delete feed?".
            return string.Format(result, contextViewModel.ActivityFlow.Name);
        }

        public override void Execute(ActivityObjectLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Hands the service the ActivityFlow, not the link view model, so the element behind the
        /// symbol is what gets deleted.
        /// </summary>
        public override void DeleteViewModel(ActivityObjectLinkViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel.ActivityFlow, executeAsync);
        }
    }
}
