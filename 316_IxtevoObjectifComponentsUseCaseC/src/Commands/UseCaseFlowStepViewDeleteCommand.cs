/*
 * Deletes a use case flow step, with IsConfirmEnabled set to false, and keeps the flow consistent.
 * When the flow is left empty, its story links and those of its nested alternative flows are
 * dropped, and an empty alternative flow is detached from its parent. Otherwise, alternative flows
 * anchored on the deleted step are re-pointed to its neighbours, positions are recomputed and a
 * neighbouring step is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(400)]
    [IsSessionContextIndependent]
    public class UseCaseFlowStepViewDeleteCommand : DeleteViewCmd<UseCaseFlowStepViewModel>
    {
        public override bool CanExecute(UseCaseFlowStepViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override bool IsConfirmEnabled => false;

        protected override string GetConfirmCaption(
            UseCaseFlowStepViewModel contextViewModel, object contextView)
        {
            var si = LocalizationService.Localize("FlowStepViewDeleteCommand_ConfirmCaption");
            if (si.StartsWith("@"))
            {
                si = "Delete element";
            }
            return si;
        }

        protected override string GetConfirmQuestion(
            UseCaseFlowStepViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("FlowStepViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // {0} receives the step view model itself, so its string conversion appears in the
            // question.
            return String.Format(question, contextViewModel);
        }

        public override void DeleteViewModel(UseCaseFlowStepViewModel contextViewModel, bool executeAsync)
        {
            var flow = (UseCaseFlowViewModel)contextViewModel.ParentViewModel;
            // Removal comes first, so the count check and the neighbour lookups below see only the
            // remaining steps.
            flow.RemoveItemFromUseCaseFlowSteps(contextViewModel);

            if (flow.UseCaseFlowSteps.Count == 0)//flow's last step removed?
            {
                DeleteStoryFlowRelationships(flow);

                // A base flow stays in place even when empty; only an alternative flow nested in
                // another flow is removed, and its parent is then renumbered.
                if (flow.ParentViewModel is UseCaseFlowViewModel parentFlow) //Is it an alternative flow? e.g. its not a base flow
                {
                    parentFlow.RemoveItemFromAlternativeUseCaseFlows(flow);
                    parentFlow.UpdateFlowAndStepPositions();
                }
            }
            else
            {
                // Neighbours are found by position among the remaining steps. For positions 1, 2,
                // 3 with step 2 deleted, the previous step is 1 and the next is 3.
                var deletedPos = contextViewModel.Position;

                // Find previous step
                var previousStep = GetPreviousStep(flow.UseCaseFlowSteps, deletedPos);

                // Find next step
                var nextStep = GetNextStep(flow.UseCaseFlowSteps, deletedPos);
                // Check if we are deleting the frist step
                if (previousStep == null && contextViewModel.FlowStepKind != FlowStepKind.Base)
                {
                    // When an alternative flow loses its first step, the following step takes its
                    // place. With step 1 deleted from steps 2 and 3, previousStep becomes 2 and
                    // takes position 1, and nextStep becomes 3.
                    previousStep = nextStep;
                    nextStep = GetNextStep(flow.UseCaseFlowSteps, nextStep.Position);
                    previousStep.Position = contextViewModel.Position;
                }

                foreach (var alternativeFlow in flow.AlternativeUseCaseFlows)
                {
                    // if start step ist deleted, set previous step as new startstep, 
                    // if no previous step is there set an empty guid
                    if (alternativeFlow.StartStepIntermediaryId == contextViewModel.IntermediaryId)
                    {
                        // Guid.Empty leaves the alternative flow without a start step when no
                        // previous step exists.
                        alternativeFlow.StartStepIntermediaryId =
                            previousStep != null ? previousStep.IntermediaryId : Guid.Empty;
                    }
                    // The resume step moves to the next step when it was the deleted step. It also
                    // moves when it now equals a non-empty start step, which can happen after the
                    // start step was re-pointed above.
                    if (alternativeFlow.ResumeStepIntermediaryId == contextViewModel.IntermediaryId ||
                        (alternativeFlow.ResumeStepIntermediaryId != Guid.Empty && alternativeFlow.ResumeStepIntermediaryId == alternativeFlow.StartStepIntermediaryId))
                    {
                        alternativeFlow.ResumeStepIntermediaryId = nextStep != null
                            ? nextStep.IntermediaryId
                            : Guid.Empty;
                    }
                }
                // update positions of remaining nodes
                flow.UpdateFlowAndStepPositions();

                if (previousStep != null)
                {
                    previousStep.UiIsSelected = true;
                }
                else if (nextStep != null)
                {
                    nextStep.UiIsSelected = true;
                }
            }
        }

        /// <summary>
        /// Returns the step with the smallest position above sourcePosition, or null if there is
        /// none; for positions 1, 3, 5 and source 3 this is 5.
        /// </summary>
        private UseCaseFlowStepViewModel GetNextStep(IEnumerable<UseCaseFlowStepViewModel> steps, long sourcePosition)
        {
            var positions =
                steps.Select(cur => cur.Position).Where((pos => pos > sourcePosition)).ToList();
            if (positions.Count == 0)
            {
                return null;
            }

            var nexStepPosition = positions.Min();

            return steps.First(cur => cur.Position == nexStepPosition);
        }

        /// <summary>
        /// Mirror of GetNextStep: returns the largest position below sourcePosition, which is 1 for
        /// positions 1, 3, 5 and source 3.
        /// </summary>
        private UseCaseFlowStepViewModel GetPreviousStep(IEnumerable<UseCaseFlowStepViewModel> steps, long sourcePosition)
        {
            var positions =
                steps.Select(cur => cur.Position).Where((pos => pos < sourcePosition)).ToList();
            if (positions.Count == 0)
            {
                return null;
            }

            var previousStepPosition = positions.Max();

            return steps.First(cur => cur.Position == previousStepPosition);
        }
        /// <summary>
        /// Collects the flow and all of its alternative flows recursively, then removes every story
        /// link whose UseCaseFlowIntermediaryId matches one of them. Nothing happens without a use
        /// case dialog.
        /// </summary>
        private void DeleteStoryFlowRelationships(UseCaseFlowViewModel deletedFlowViewModel)
        {
            var useCase = deletedFlowViewModel.GetUseCaseDialog();
            if (useCase != null)
            {
                var deletedFlows = new List<UseCaseFlowViewModel>(deletedFlowViewModel.GetAlternateFlowsRecursive());
                deletedFlows.Add(deletedFlowViewModel);
                foreach (var useCaseStoryViewModel in useCase.UseCaseStories)
                {
                    // The matches are copied with ToList, so removing them does not change the
                    // collection while it is being enumerated.
                    var links = useCaseStoryViewModel.AssignedUseCaseFlows
                        .Where((cur => deletedFlows.Any((delFlow => delFlow.IntermediaryId == cur.UseCaseFlowIntermediaryId))))
                        .ToList();
                    foreach (var link in links)
                    {
                        useCaseStoryViewModel.RemoveItemFromAssignedUseCaseFlows(link);
                    }
                }
            }
        }

        protected override bool GetExecuteAsync(UseCaseFlowStepViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
