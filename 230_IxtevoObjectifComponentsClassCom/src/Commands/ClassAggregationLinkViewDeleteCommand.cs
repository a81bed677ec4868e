/*
 * Two delete commands for aggregation links on class diagrams, both built on DeleteViewCmd for
 * ClassAggregationLinkViewModel. Each builds its confirmation caption and question from localized
 * texts and falls back to English when the lookup yields a value beginning with "@". The first
 * command confirms and then deletes the aggregation that the link shows, through ViewModelService.
 * The second leaves the whole flow to DeleteViewCmd and differs only in its texts, which speak of
 * removing rather than deleting.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2100)]
    public class ClassAggregationLinkViewDeleteCommand : DeleteViewCmd<ClassAggregationLinkViewModel>
    {
        protected override string GetConfirmCaption(ClassAggregationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassAggregationLinkViewDeleteCommand_ConfirmCaption");

            // A localized value starting with "@" is treated as missing, so the hard-coded English
            // caption is used instead.
            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ClassAggregationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassAggregationLinkViewDeleteCommand_ConfirmQuestion");

            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // The {0} placeholder receives the aggregation's name: with the fallback text, an
            // aggregation named Wheels gives "Are you sure you want to delete Wheels?".
            return string.Format(result, contextViewModel.Aggregation.AggregationName);
        }

        public override bool CanExecute(ClassAggregationLinkViewModel contextViewModel)
        {
            // Adds no condition of its own; DeleteViewCmd alone decides availability.
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(ClassAggregationLinkViewModel contextViewModel, object contextView)
        {
            if (Confirm(contextViewModel, contextView))
            {
                // Nothing is deleted when the user declines. The target is the Aggregation view
                // model, not the link view model the command was invoked on.
                bool executeAsync = GetExecuteAsync(contextViewModel);
                ViewModelService.DeleteViewModel(contextViewModel.Aggregation, executeAsync);
            }
        }

        public override void DeleteViewModel(ClassAggregationLinkViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel.Aggregation, executeAsync);
        }
    }

    [CommandPosition(2000)]
    public class ClassAggregationLinkViewDeleteSymbolCommand : DeleteViewCmd<ClassAggregationLinkViewModel>
    {
        protected override string GetConfirmCaption(ClassAggregationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassAggregationLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (result.StartsWith("@"))
            {
                result = "Remove element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ClassAggregationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassAggregationLinkViewDeleteSymbolCommand_ConfirmQuestion");

            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to remove {0}?";
            }

            return string.Format(result, contextViewModel.Aggregation.AggregationName);
        }

        public override bool CanExecute(ClassAggregationLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(ClassAggregationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
