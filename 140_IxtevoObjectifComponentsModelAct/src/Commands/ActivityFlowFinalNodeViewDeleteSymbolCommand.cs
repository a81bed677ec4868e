/*
 * A popup-marked remove command for flow final nodes. It does not override DeleteViewModel, so
 * DeleteViewCmd carries out the removal. The class supplies only its own localization keys with
 * 'Remove' fallbacks and a position value of 800. The other overrides forward to the base without
 * change.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(800)]
    [PopupCommand]
    public class ActivityFlowFinalNodeViewDeleteSymbolCommand : DeleteViewCmd<ActivityFlowFinalNodeViewModel>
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
            // A result starting with '@' is replaced by 'Remove element'.
            string confirmCaption = LocalizationService.Localize("ActivityFlowFinalNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Remove element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityFlowFinalNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityFlowFinalNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to remove {0}?";

            // For example, 'Cancel path' gives 'Are you sure you want to remove Cancel path?'. A
            // translation that uses an index above {0} makes string.Format throw FormatException.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityFlowFinalNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
    }
}
