/*
 * Two Show/Hide command pairs toggle IsEdgeLabelVisible on the goal derived and use case derived
 * link view models. Show is enabled only while the label is hidden and Hide only while it is
 * shown, and a null view model disables both. Execute sets the flag and then calls
 * ViewModelService.UpdateViewModelAndQueryResult with the view model as both arguments. Both pairs
 * require Write access and use position 2300 for Show and 2400 for Hide.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GoalDerivedReqLinkViewShowCaptionsCommand : ViewModelCommand<GoalDerivedReqLinkViewModel>
    {
        /// <summary>
        /// Returns false for null, so Execute, which has no null check, gets a real view model only
        /// when it is gated by this check.
        /// </summary>
        public override bool CanExecute(GoalDerivedReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return !contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            // Setting the flag first means the update call that follows sees the label as visible.
            contextViewModel.IsEdgeLabelVisible = true;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GoalDerivedReqLinkViewHideCaptionsCommand : ViewModelCommand<GoalDerivedReqLinkViewModel>
    {
        public override bool CanExecute(GoalDerivedReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            // For example, after Show has run, this returns true and Show's check returns false.
            return contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseDerivedReqLinkViewShowCaptionsCommand : ViewModelCommand<UseCaseDerivedReqLinkViewModel>
    {
        /// <summary>
        /// Same gating as the goal derived Show command, typed to the use case derived link view
        /// model.
        /// </summary>
        public override bool CanExecute(UseCaseDerivedReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return !contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(UseCaseDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseDerivedReqLinkViewHideCaptionsCommand : ViewModelCommand<UseCaseDerivedReqLinkViewModel>
    {
        public override bool CanExecute(UseCaseDerivedReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(UseCaseDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            // Hiding reverses Show: the flag goes to false before the same update call.
            contextViewModel.IsEdgeLabelVisible = false;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
