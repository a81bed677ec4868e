/*
 * A popup-marked remove command for fork/join nodes that leaves DeleteViewModel to DeleteViewCmd.
 * Only the localization keys and the 'Remove' fallback wording are specific here. Execute,
 * CanExecute and GetExecuteAsync just call the base versions.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(800)]
    [PopupCommand]
    public class ActivityForkJoinNodeViewDeleteSymbolCommand : DeleteViewCmd<ActivityForkJoinNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityForkJoinNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityForkJoinNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
            // A result starting with '@' falls back to 'Remove element'.
            string confirmCaption = LocalizationService.Localize("ActivityForkJoinNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Remove element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityForkJoinNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to remove {0}?";

            // For example, 'Merge' yields 'Are you sure you want to remove Merge?'. A localized
            // text without {0} drops the name, and one that uses an index above {0} makes
            // string.Format throw FormatException.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityForkJoinNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
    }
}
