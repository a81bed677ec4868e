/*
 * Supplies the confirmation texts for deleting a block aggregation view model and hands the
 * deletion to a block service operation. The caption and question are localized. When the
 * localized result starts with "@", fixed English text is used instead. The question is formatted
 * with the view model's Name. The executeAsync flag given to DeleteViewModel is not used.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    public class BlockAggregationViewDeleteCommand : DeleteViewCmd<BlockAggregationViewModel>
    {
        protected override bool GetExecuteAsync(BlockAggregationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(BlockAggregationViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(BlockAggregationViewModel contextViewModel, object contextView)
        {
            var result = LocalizationService.Localize("BlockAggregationViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }
            return result;
        }

        protected override string GetConfirmQuestion(BlockAggregationViewModel contextViewModel, object contextView)
        {
            var result = LocalizationService.Localize("BlockAggregationViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // With the fallback text and a Name of "B1" this gives "Are you sure you want to
            // delete B1?". A localized text may only use the {0} placeholder, because
            // string.Format throws when an index exceeds the single argument.
            return string.Format(result, contextViewModel.Name);
        }

        public override void DeleteViewModel(BlockAggregationViewModel contextViewModel, bool executeAsync)
        {
            DeleteElement(contextViewModel);
        }

        private void DeleteElement(BlockAggregationViewModel viewModel)
        {
            var alwaysDelete = true;
            var dialogs = new List<ViewModel>();
            // The view model is passed both as the operation's context and as its argument,
            // followed by an empty dialog list and alwaysDelete set to true.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", viewModel, viewModel, dialogs, alwaysDelete);
        }
    }
}
