/*
 * A popup-marked remove command for initial nodes that keeps the base DeleteViewModel, so
 * DeleteViewCmd does the removal. The class contributes only its localization keys, with 'Remove'
 * fallback texts, and a position value of 800. Every other override just forwards to the base.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(800)]
    [PopupCommand]
    public class ActivityInitialNodeViewDeleteSymbolCommand : DeleteViewCmd<ActivityInitialNodeViewModel>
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
            // A lookup beginning with '@' is replaced by 'Remove element'.
            string confirmCaption = LocalizationService.Localize("ActivityInitialNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Remove element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityInitialNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityInitialNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to remove {0}?";

            // For example, 'Begin' gives 'Are you sure you want to remove Begin?'. ActivityElement
            // must be non-null for the name lookup.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityInitialNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
    }
}
