/*
 * A popup-marked remove command for activity final nodes that keeps the base DeleteViewModel, so
 * DeleteViewCmd performs the removal. Only the localization keys and the 'Remove' fallback texts
 * are specific to this class. GetExecuteAsync, CanExecute and Execute simply delegate.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(800)]
    [PopupCommand]
    public class ActivityFinalNodeViewDeleteSymbolCommand : DeleteViewCmd<ActivityFinalNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityFinalNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityFinalNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityFinalNodeViewModel contextViewModel, object contextView)
        {
            // Text starting with '@' gives way to 'Remove element'.
            string confirmCaption = LocalizationService.Localize("ActivityFinalNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Remove element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityFinalNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityFinalNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to remove {0}?";

            // For example, 'Done' yields 'Are you sure you want to remove Done?'. If the localized
            // text has no {0}, the name is simply not shown.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityFinalNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
    }
}
