/*
 * A second, popup-marked delete command for action nodes. Unlike the position-1000 delete command,
 * it does not override DeleteViewModel, so the removal itself is whatever DeleteViewCmd does. It
 * differs from that command only in its localization keys and its 'Remove' fallback wording. Every
 * other override just calls the base.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(900)]
    [PopupCommand]
    public class ActivityActionNodeViewDeleteSymbolCommand : DeleteViewCmd<ActivityActionNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityActionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityActionNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            // Text beginning with '@' is replaced by 'Remove element'.
            string confirmCaption = LocalizationService.Localize("ActivityActionNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Remove element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityActionNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to remove {0}?";

            // The element name fills {0}. For example, 'Ship goods' gives 'Are you sure you want
            // to remove Ship goods?'. A translated text without {0} leaves the name out, and an
            // index above {0} makes string.Format throw FormatException.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
    }
}
