/*
 * Deletes a partition group region after confirmation, together with the partitions of its direct
 * lanes. Caption and question come from localization with English fallbacks; the question is fixed
 * text, not formatted with a name. Execute replaces the base flow and sends the region view model
 * and all partitions in one DeleteViewModels call.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(700)]
    public class ActivityRegionViewDeleteCommand : DeleteViewCmd<ActivityRegionViewModel>
    {
        protected override bool GetExecuteAsync(ActivityRegionViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityRegionViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        
        protected override String GetConfirmCaption(ActivityRegionViewModel contextViewModel, object contextView)
        {
            // Null from the lookup becomes an empty string through the concatenation; text
            // starting with "@" counts as an unresolved key and the English caption is used.
            String result = "" + LocalizationService.Localize("ActivityRegionViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override String GetConfirmQuestion(ActivityRegionViewModel contextViewModel, object contextView)
        {
            String result = "" +LocalizationService.Localize("ActivityRegionViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                // Unlike the lane and link commands, the question is returned unformatted, so a
                // {0} in the localized text would be shown literally.
                result = "Are you sure you want to delete this PartitionGroup? Note: All contained partitions will be deleted. Contained node and link symbols will be removed!";
            }

            return result;
        }

        public override void Execute(ActivityRegionViewModel contextViewModel, object contextView)
        {
            if (Confirm(contextViewModel, contextView))
            {
                bool executeAsync = GetExecuteAsync(contextViewModel);
                // The region comes first, followed by the ActivityPartition of each lane in
                // ActivityLanes; a region with no lanes sends only the region view model.
                ViewModelService.DeleteViewModels(new System.Collections.ObjectModel.Collection<ViewModel>() { contextViewModel }.Concat(contextViewModel.ActivityLanes.Select(n=>n.ActivityPartition)), executeAsync);
            }
        }
    }
}
