/*
 * Deletes the stakeholder correlation relationship shown by a link view, after a confirmation
 * whose caption and question this class supplies. Each text comes from LocalizationService and
 * falls back to a fixed English string when the lookup starts with "@". DeleteViewModel hands the
 * link's StakeholderCorrelationRship to ViewModelService, not the link view model itself.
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
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2200)]
    public class StakeholderCorrelationLinkViewDeleteCommand : DeleteViewCmd<StakeholderCorrelationLinkViewModel>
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
            string result = LocalizationService.Localize("StakeholderCorrelationLinkViewDeleteCommand_ConfirmCaption");
            // Any localized caption that begins with "@" is replaced by the English default. For
            // example, a lookup returning "@abc" yields "Delete element".
            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }
            return result;
        }

        protected override string GetConfirmQuestion(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StakeholderCorrelationLinkViewDeleteCommand_ConfirmQuestion");
            // The same "@" rule applies to the question. The fallback keeps a {0} placeholder for
            // the relationship name.
            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete {0}?";
            }
            // The relationship's Name fills {0}: a relationship named "Supports" gives "Are you
            // sure you want to delete Supports?". Localized text must use only index 0, since
            // string.Format throws FormatException for a placeholder like {1} with one argument.
            return string.Format(result, contextViewModel.StakeholderCorrelationRship.Name);
        }

        public override void Execute(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(StakeholderCorrelationLinkViewModel contextViewModel, bool executeAsync)
        {
            // The delete goes to the relationship behind the link, and the caller's executeAsync
            // flag is passed through unchanged.
            ViewModelService.DeleteViewModel(contextViewModel.StakeholderCorrelationRship, executeAsync);
        }
    }
}
