/*
 * A popup-marked remove command for decision nodes. It keeps the base DeleteViewModel, so the
 * removal itself is left entirely to DeleteViewCmd. This class only supplies its own localization
 * keys, with 'Remove' fallback texts, and a position value of 800. All other overrides just
 * forward to the base.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(800)]
    [PopupCommand]
    public class ActivityDecisionNodeViewDeleteSymbolCommand : DeleteViewCmd<ActivityDecisionNodeViewModel>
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
            // A result starting with '@' falls back to 'Remove element'.
            string confirmCaption = LocalizationService.Localize("ActivityDecisionNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Remove element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityDecisionNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityDecisionNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to remove {0}?";

            // For example, an element named 'Stock ok' gives 'Are you sure you want to remove
            // Stock ok?'. A localized text that uses an index above {0} makes string.Format throw
            // FormatException.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityDecisionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
    }
}
