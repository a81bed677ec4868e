/*
 * Removes a signal node's symbol through the inherited delete-view command, which appears in
 * popups at position 900. Only the confirmation texts are customised: each is localized with an
 * English fallback, and the question names the node's signal.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Removes a SignalNodeViewModel from its symbol
    /// </summary>
    [CommandPosition(900)]
    [PopupCommand]
    public class SignalNodeViewDeleteSymbolCommand : DeleteViewCmd<SignalNodeViewModel>
    {
        /// <summary>
        /// This override, CanExecute and Execute only forward to the base, so execution mode,
        /// enablement and the delete itself are inherited.
        /// </summary>
        protected override bool GetExecuteAsync(SignalNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(SignalNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(SignalNodeViewModel contextViewModel, object contextView)
        {
            string confirmCaption = LocalizationService.Localize("SignalNodeViewDeleteSymbolCommand_ConfirmCaption");
            // A localized result starting with '@' is replaced by the built-in English caption.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Remove element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(SignalNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("SignalNodeViewDeleteSymbolCommand_ConfirmQuestion");
            // The same '@' check applies here, falling back to an English question with one {0}
            // placeholder.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to remove {0}?";
            }
            // {0} becomes the signal's name, so a signal named Speed gives "Are you sure you want
            // to remove Speed?". A localized text with a placeholder above {0} makes string.Format
            // throw a FormatException.
            return string.Format(confirmQuestion, contextViewModel.Signal.Name);
        }

        public override void Execute(SignalNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
