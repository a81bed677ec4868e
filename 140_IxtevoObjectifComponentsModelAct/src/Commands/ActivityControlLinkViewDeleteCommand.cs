/*
 * Deletes a control link from the activity diagram after the user confirms. The base delete
 * command drives the flow: it asks for the caption and question shown in the confirmation, then
 * calls DeleteViewModel. That override passes the link's ActivityFlow to the view model service,
 * so the flow element behind the symbol is deleted.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(2100)]
    public class ActivityControlLinkViewDeleteCommand : DeleteViewCmd<ActivityControlLinkViewModel>
    {
        protected override bool GetExecuteAsync(ActivityControlLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityControlLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        
        protected override String GetConfirmCaption(ActivityControlLinkViewModel contextViewModel, object contextView)
        {
            // Concatenating with a string literal turns a null lookup result into an empty string,
            // so StartsWith cannot throw; a result beginning with "@" is treated as an unresolved
            // key and replaced by the English caption.
            String result = "" + LocalizationService.Localize("ActivityControlLinkViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override String GetConfirmQuestion(ActivityControlLinkViewModel contextViewModel, object contextView)
        {
            // The localized or fallback text must hold a {0} placeholder, which string.Format
            // fills with the flow name below.
            String result = "" +LocalizationService.Localize("ActivityControlLinkViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // With the fallback text and a flow named "approve", the question reads "Are you sure
            // you want to delete approve?".
            return string.Format(result, contextViewModel.ActivityFlow.Name);
        }

        public override void Execute(ActivityControlLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Hands the service the ActivityFlow, not the link view model, so the element behind the
        /// symbol is what gets deleted.
        /// </summary>
        public override void DeleteViewModel(ActivityControlLinkViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel.ActivityFlow, executeAsync);
        }
    }
}
