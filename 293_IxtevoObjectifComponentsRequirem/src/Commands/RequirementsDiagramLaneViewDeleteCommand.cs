/*
 * Deletes a requirements diagram lane after a confirmation that uses the localized caption and
 * question. The delete step removes the lane's Region view model through ViewModelService and
 * throws a NullReferenceException when Region is not set. The other overrides forward to
 * DeleteViewCmd unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1100)]
    public class RequirementsDiagramLaneViewDeleteCommand : DeleteViewCmd<RequirementsDiagramLaneViewModel>
    {
        protected override bool GetExecuteAsync(RequirementsDiagramLaneViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(RequirementsDiagramLaneViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(RequirementsDiagramLaneViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("RequirementsDiagramLaneViewDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(RequirementsDiagramLaneViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("RequirementsDiagramLaneViewDeleteCommand_ConfirmQuestion");
        }

        public override void Execute(RequirementsDiagramLaneViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The region is deleted, not the lane view model passed in, and executeAsync is passed
        /// through to ViewModelService.DeleteViewModel.
        /// </summary>
        public override void DeleteViewModel(RequirementsDiagramLaneViewModel contextViewModel, bool executeAsync)
        {
            var regionViewModel = contextViewModel.Region;
            if (regionViewModel == null)
            {
                throw new NullReferenceException("Region not set");
            }

            ViewModelService.DeleteViewModel(regionViewModel, executeAsync);
        }
    }
}
