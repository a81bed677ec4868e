/*
 * A popup-marked remove command for object nodes, with position 900 next to the delete command's
 * 1000. It does not override DeleteViewModel, so DeleteViewCmd performs the removal. Only the
 * localization keys and the 'Remove' fallbacks are specific to this class.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(900)]
    [PopupCommand]
    public class ActivityObjectNodeViewDeleteSymbolCommand : DeleteViewCmd<ActivityObjectNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityObjectNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityObjectNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            // Text starting with '@' falls back to 'Remove element'.
            string confirmCaption = LocalizationService.Localize("ActivityObjectNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Remove element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityObjectNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to remove {0}?";

            // For example, 'Order' yields 'Are you sure you want to remove Order?'. A translation
            // without {0} leaves the name out.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityObjectNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
    }
}
