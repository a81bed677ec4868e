/*
 * Shows the edge label of a derived link. CanExecute allows it only while IsEdgeLabelVisible is
 * false. Execute sets the flag to true and passes the view model to
 * ViewModelService.UpdateViewModelAndQueryResult. Because the hide command tests the un-negated
 * flag, exactly one of the pair is enabled for any non-null view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Class representing the logic for the RequirementDerivedLinkViewShowCaptionsCommand
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(2300)]
    public class RequirementDerivedLinkViewShowCaptionsCommand : ViewModelCommand<RequirementDerivedLinkViewModel>
    {
        /// <summary>
        /// Represents the CanExecute
        /// </summary>
        /// <param name="contextViewModel">RequirementDerivedLinkViewModel</param>
        /// <returns>bool</returns>
        public override Boolean CanExecute(RequirementDerivedLinkViewModel contextViewModel)
        {
            // A null context disables the command.
            if (contextViewModel == null)
            return false;

            return !contextViewModel.IsEdgeLabelVisible;
        }

        /// <summary>
        /// Represents the Execute
        /// </summary>
        /// <param name="viewModel">RequirementDerivedLinkViewModel</param>
        /// <param name="contextView">~</param>
        public override void Execute(RequirementDerivedLinkViewModel contextViewModel, Object contextView)
        {
            // The flag changes before the update call so the update carries the visible state.
            // Execute relies on CanExecute having rejected null.
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
