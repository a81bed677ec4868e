/*
 * Hides the edge label of a contains link. The command is enabled only while the label is visible.
 * Running it clears the flag and passes the view model to
 * ViewModelService.UpdateViewModelAndQueryResult. The show command for this link, at position
 * 2300, tests the opposite flag, so for a non-null view model only one of the pair is offered at a
 * time.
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
    /// Class representing the logic for the RequirementContainsLinkViewHideCaptionsCommand
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(2400)]
    public class RequirementContainsLinkViewHideCaptionsCommand : ViewModelCommand<RequirementContainsLinkViewModel>
    {
        /// <summary>
        /// Represents the CanExecute
        /// </summary>
        /// <param name="contextViewModel">RequirementContainsLinkViewModel</param>
        /// <returns>bool</returns>
        public override Boolean CanExecute(RequirementContainsLinkViewModel contextViewModel)
        {
            // A null context disables the command.
            if (contextViewModel == null)
            return false;

            return contextViewModel.IsEdgeLabelVisible;
        }

        /// <summary>
        /// Represents the Execute
        /// </summary>
        /// <param name="viewModel">RequirementContainsLinkViewModel</param>
        /// <param name="contextView">~</param>
        public override void Execute(RequirementContainsLinkViewModel contextViewModel, Object contextView)
        {
            // Execute assumes a non-null view model, which CanExecute requires. The flag is
            // cleared before the update call so the update sees the hidden state.
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
