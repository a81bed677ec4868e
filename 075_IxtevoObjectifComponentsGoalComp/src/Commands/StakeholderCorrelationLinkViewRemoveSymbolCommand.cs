/*
 * Removes a stakeholder correlation link after a confirmation, and is marked as a popup command.
 * Its caption and question come from LocalizationService with "remove" wording, and a text
 * starting with "@" falls back to English. Unlike the delete command for the same link, it does
 * not override DeleteViewModel. Whatever DeleteViewCmd does with the link view model therefore
 * stays unchanged, and the relationship is not targeted here.
 */
using System.ComponentModel.Composition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2300)]
    [PopupCommand]
    public class StakeholderCorrelationLinkViewRemoveSymbolCommand : DeleteViewCmd<StakeholderCorrelationLinkViewModel>
    {
        protected override bool GetExecuteAsync(StakeholderCorrelationLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(StakeholderCorrelationLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StakeholderCorrelationLinkViewRemoveSymbolCommand_ConfirmCaption");
            // A localized caption starting with "@", such as "@abc", is replaced by "Remove
            // element".
            if (result.StartsWith("@"))
            {
                result = "Remove element";
            }
            return result;
        }

        protected override string GetConfirmQuestion(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StakeholderCorrelationLinkViewRemoveSymbolCommand_ConfirmQuestion");
            // The fallback question keeps the {0} slot that the name is formatted into below.
            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to remove {0}?";
            }
            // A relationship named "Supports" yields "Are you sure you want to remove Supports?".
            // Custom translations may use only placeholder {0}.
            return string.Format(result, contextViewModel.StakeholderCorrelationRship.Name);
        }

        public override void Execute(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
