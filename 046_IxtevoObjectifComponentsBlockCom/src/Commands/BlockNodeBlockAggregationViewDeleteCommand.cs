/*
 * Supplies the delete command for block aggregation view models. The confirmation caption and
 * question come from localization and fall back to English text when the lookup comes back marked
 * with a leading "@". The question names the element by its PartRoleName. The actual deletion
 * bypasses the base view deletion and goes through ViewModelService to the server-side
 * DeleteElement operation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(800)]
    public class BlockNodeBlockAggregationViewDeleteCommand : DeleteViewCmd<BlockNodeBlockAggregationViewModel>
    {
        protected override bool GetExecuteAsync(BlockNodeBlockAggregationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(BlockNodeBlockAggregationViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(BlockNodeBlockAggregationViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("BlockNodeBlockAggregationViewDeleteCommand_ConfirmCaption");
            // A localized result starting with "@" is taken as a missing entry, so the built-in
            // English caption replaces it.
            if (text.StartsWith("@"))
            {
                text = "Delete element";
            }
            return text;
        }

        protected override string GetConfirmQuestion(BlockNodeBlockAggregationViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("BlockNodeBlockAggregationViewDeleteCommand_ConfirmQuestion");
            if (text.StartsWith("@"))
            {
                text = "Are you sure you want to delete {0}?";
            }
            // {0} receives PartRoleName. A localized text with unbalanced braces would make
            // string.Format throw.
            return string.Format(text, contextViewModel.PartRoleName);
        }
        /// <summary>
        /// The executeAsync flag is not used here; every deletion takes the same DeleteElement
        /// path.
        /// </summary>
        public override void DeleteViewModel(BlockNodeBlockAggregationViewModel contextViewModel, bool executeAsync)
        {
            DeleteElement(contextViewModel);
        }
        private void DeleteElement(BlockNodeBlockAggregationViewModel viewModel)
        {
            bool clearServerCacheOnLocalExecution = true;
            List<ViewModel> models = new List<ViewModel>();
            // The view model is passed both as context and as input, with an empty model list and
            // the cache-clearing flag set to true.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", viewModel, viewModel, models, clearServerCacheOnLocalExecution);
        }
    }
}
