/*
 * Deletes a use case flow view model. Execute first removes every story assignment that points at
 * the deleted flow or at any of its recursive alternate flows. Then, when the flow sits inside a
 * parent flow, Execute detaches it from the parent's alternative flows and updates the parent's
 * flow and step positions. The overrides of the async flag, availability and confirmation texts
 * all keep the base behavior.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2400)]
    [IsSessionContextIndependent]
    public class UseCaseFlowViewDeleteCommand : DeleteViewCmd<UseCaseFlowViewModel>
    {
        protected override bool GetExecuteAsync(UseCaseFlowViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(UseCaseFlowViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(UseCaseFlowViewModel contextViewModel, object contextView)
        {
            return base.GetConfirmCaption(contextViewModel, contextView);
        }

        protected override string GetConfirmQuestion(UseCaseFlowViewModel contextViewModel, object contextView)
        {
            return base.GetConfirmQuestion(contextViewModel, contextView);
        }

        public override void Execute(UseCaseFlowViewModel contextViewModel, object contextView)
        {
            // Story assignments are removed first, while the flow is still attached to its parent.
            DeleteStoryFlowRelationships(contextViewModel);

            // When the parent is not a UseCaseFlowViewModel, no collection is changed here.
            if (contextViewModel.ParentViewModel is UseCaseFlowViewModel parentFlow)
            {
                parentFlow.RemoveItemFromAlternativeUseCaseFlows(contextViewModel);
                // Positions are updated only after the removal, so they reflect the remaining
                // flows.
                parentFlow.UpdateFlowAndStepPositions();
            }
        }

        private void DeleteStoryFlowRelationships(UseCaseFlowViewModel deletedFlowViewModel)
        {
            // Without an enclosing use case dialog there are no stories to clean, and the step is
            // skipped.
            var useCaseDialog = deletedFlowViewModel.GetUseCaseDialog();
            if (useCaseDialog != null)
            {
                // The list holds the recursive alternate flows plus the flow itself. For example,
                // if three alternates are returned, the list has four entries.
                var deletedFlows = new List<UseCaseFlowViewModel>(deletedFlowViewModel.GetAlternateFlowsRecursive());
                deletedFlows.Add(deletedFlowViewModel);

                foreach (var story in useCaseDialog.UseCaseStories)
                {
                    // Matches by intermediary id. ToList copies the matches so that removing from
                    // AssignedUseCaseFlows does not change the sequence being enumerated.
                    foreach (var flow in story.AssignedUseCaseFlows.Where(cur =>
                             deletedFlows.Any(delFlow => delFlow.IntermediaryId == cur.UseCaseFlowIntermediaryId))
                                 .ToList())
                    {
                        story.RemoveItemFromAssignedUseCaseFlows(flow);
                    }
                }
            }
        }
    }
}
