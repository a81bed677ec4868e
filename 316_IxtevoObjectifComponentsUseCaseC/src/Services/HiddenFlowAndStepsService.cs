/*
 * Decides whether a use case flow or flow step is hidden by the selected alternate flows. Flows
 * form a tree through ParentViewModel, and each alternate flow may name a start step and a resume
 * step of its parent by IntermediaryId, with Guid.Empty meaning none.
 * IsFlowHiddenByAnyAlternateFlow and IsStepHiddenByAlternateFlow are the public entry points, and
 * the caller's IsFlowSelectedFunc decides which flows count. Flow checks walk up from the hiding
 * flow in IsHiddenByFlowOrParentFlow, which orders flows with IsPredecessorFlow and compares step
 * ranges with GetHiddenFlows; step checks use the ranges from GetHiddenSteps. The class keeps no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Services
{
    public static class HiddenFlowAndStepsService
    {
        #region Flows

        #region Flow Hiding Check Flow Hidden By Alternate Flow

        /// <summary>
        /// Only siblings under the same parent flow that the callback selects are tried as hiding
        /// flows. A flow whose parent is not a flow is never hidden.
        /// </summary>
        public static bool IsFlowHiddenByAnyAlternateFlow(UseCaseFlowViewModel currentFlow, Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc)
        {

            if (currentFlow == null || !(currentFlow.ParentViewModel is UseCaseFlowViewModel))
            {
                return false;
            }

            UseCaseFlowViewModel parent = (UseCaseFlowViewModel)currentFlow.ParentViewModel;

            foreach (var flow in parent.AlternativeUseCaseFlows)
            {
                if (IsFlowSelectedFunc(flow) && flow != currentFlow && IsHiddenByFlowOrParentFlow(currentFlow, flow))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsHiddenByFlowOrParentFlow(UseCaseFlowViewModel flowToCheck, UseCaseFlowViewModel hidingFlow)
        {

            // A flow never hides itself, and null on either side means not hidden.
            if (flowToCheck == null || hidingFlow == null || flowToCheck == hidingFlow)
            {
                return false;
            }
            UseCaseFlowViewModel curHidingFlow = hidingFlow;
            while (curHidingFlow != null)
            {
                // IsChildFlow(flowToCheck, curHidingFlow) is true when curHidingFlow is an
                // ancestor of flowToCheck. Such ancestors, and flowToCheck itself, are skipped,
                // because a flow is not hidden by the flows it lies inside.
                if (curHidingFlow == flowToCheck || IsChildFlow(flowToCheck, curHidingFlow))
                {
                    curHidingFlow = curHidingFlow.ParentViewModel as UseCaseFlowViewModel;
                    continue;
                }
                if (!curHidingFlow.IsBasicFlow)
                {
                    // With neither a start nor a resume step, the hiding flow stands in for its
                    // whole parent, so any flow outside its own ancestry is hidden.
                    if (curHidingFlow.StartStepIntermediaryId == Guid.Empty && curHidingFlow.ResumeStepIntermediaryId == Guid.Empty && !IsChildFlow(flowToCheck, curHidingFlow))
                    {
                        return true;
                    }
                    // With no start step, the hiding flow covers everything up to its resume
                    // point, so flows ordered before it are hidden. The check for a missing resume
                    // step below mirrors this for flows ordered after it.
                    if (curHidingFlow.StartStepIntermediaryId == Guid.Empty && IsPredecessorFlow(flowToCheck, curHidingFlow))
                    {
                        return true;
                    }

                    if (curHidingFlow.ResumeStepIntermediaryId == Guid.Empty && IsPredecessorFlow(curHidingFlow, flowToCheck))
                    {
                        return true;
                    }
                }
                // Last, the step range between the start and resume steps decides. The loop then
                // repeats one level up, so a selected flow also hides whatever its parent flows
                // hide.
                var hiddenFlows = GetHiddenFlows(curHidingFlow);
                if (hiddenFlows != null && flowToCheck != curHidingFlow && hiddenFlows.Contains(flowToCheck))
                {
                    return true;
                }
                curHidingFlow = (curHidingFlow.ParentViewModel as UseCaseFlowViewModel);
            }
            return false;
        }

        /// <summary>
        /// Returns true when predecessor comes before successor in the flow tree. A descendant
        /// comes after its ancestor, and a basic flow comes before any alternate flow. Otherwise,
        /// the branches under the nearest shared ancestor are ordered by the positions of their
        /// start steps.
        /// </summary>
        private static bool IsPredecessorFlow(UseCaseFlowViewModel predecessor, UseCaseFlowViewModel successor)
        {
            if (predecessor == null || successor == null)
            {
                return false;
            }
            if (predecessor == successor)
            {
                return false;
            }

            if (IsChildFlow(successor, predecessor))
            {
                return true;
            }
            if (IsChildFlow(predecessor, successor))
            {
                return false;
            }
            if (predecessor.IsBasicFlow)
            {
                return true;
            }
            if (successor.IsBasicFlow)
            {
                return false;
            }
            //First, get list of predecessor and successor flow route top to bottom. 
            //To get the next lowest predecessor flow we check down the successor flow route for any flow that is in both routes and contains the predecessor flow as child. 
            //With that flow we determine which alternate flows are being referenced and check weither the predecessor flowstep referenced by the predecessor alternate flow is before the successor flowstep referenced by the successor alternate flow

            List<UseCaseFlowViewModel> predecessorRoute = new List<UseCaseFlowViewModel>(GetFlowRoute(predecessor));
            List<UseCaseFlowViewModel> successorRoute = new List<UseCaseFlowViewModel>(GetFlowRoute(successor));

            // GetFlowRoute yields a flow first and then its ancestors, so the first shared entry
            // is the nearest common ancestor. The earlier checks ensure it is neither of the two
            // flows.
            UseCaseFlowViewModel firstMatchingParentFlow = predecessorRoute.FirstOrDefault(cur => successorRoute.Contains(cur));
            if (firstMatchingParentFlow != null)
            {
                // These are the children of the common ancestor that lead down to each flow, and
                // their start steps are what get compared.
                UseCaseFlowViewModel predMatchChildFlow = predecessorRoute.FirstOrDefault(cur => cur.ParentViewModel == firstMatchingParentFlow);
                UseCaseFlowViewModel succMatchChildFlow = successorRoute.FirstOrDefault(cur => cur.ParentViewModel == firstMatchingParentFlow);
                if (predMatchChildFlow == null || succMatchChildFlow == null)
                {
                    return false;
                }

                UseCaseFlowStepViewModel predStartStep = firstMatchingParentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == predMatchChildFlow.StartStepIntermediaryId);
                UseCaseFlowStepViewModel succStartStep = firstMatchingParentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == succMatchChildFlow.StartStepIntermediaryId);
                // A branch whose start step is not found counts as first, so the result is true
                // when both are missing. For example, start steps at positions 2 and 4 give true,
                // and equal positions give false.
                if (predStartStep == null)
                {
                    return true;
                }
                if (succStartStep == null)
                {
                    return false;

                }
                return predStartStep.Position < succStartStep.Position;
            }
            // Flows with no common ancestor are treated as not ordered.
            return false;
        }
        #endregion

        #region Flow Helper
        /// <summary>
        /// Lazily yields the flow itself, then each parent for as long as the parent is a flow.
        /// </summary>
        private static IEnumerable<UseCaseFlowViewModel> GetFlowRoute(UseCaseFlowViewModel startFlow)
        {
            UseCaseFlowViewModel curFlow = startFlow;
            while (curFlow != null)
            {
                yield return curFlow;
                curFlow = curFlow.ParentViewModel as UseCaseFlowViewModel;
            }
        }

        /// <summary>
        /// True when parent is a strict ancestor of child, so a flow is not its own child; child
        /// must not be null.
        /// </summary>
        private static bool IsChildFlow(UseCaseFlowViewModel child, UseCaseFlowViewModel parent)
        {
            UseCaseFlowViewModel curParent = child.ParentViewModel as UseCaseFlowViewModel;
            while (curParent != null)
            {
                if (curParent == parent)
                {
                    return true;
                }
                curParent = curParent.ParentViewModel as UseCaseFlowViewModel;
            }
            return false;
        }

        /// <summary>
        /// Returns the sibling alternate flows that hidingFlow covers, found by comparing positions
        /// against the parent flow's steps.
        /// </summary>
        private static IEnumerable<UseCaseFlowViewModel> GetHiddenFlows(UseCaseFlowViewModel hidingFlow)
        {
            UseCaseFlowViewModel parentFlow = hidingFlow.ParentViewModel as UseCaseFlowViewModel;

            //That should not happen, but is ok anyway
            if (parentFlow == null)
            {
                return Enumerable.Empty<UseCaseFlowViewModel>();
            }

            //This flow does not hide any flows
            if (hidingFlow.StartStepIntermediaryId == Guid.Empty && hidingFlow.ResumeStepIntermediaryId == Guid.Empty)
            {
                // All other flows but not itself
                return parentFlow.AlternativeUseCaseFlows.Except(new[] { hidingFlow });
            }


            //Steps referenced by this flow. Can be null, but only if the step Ids are empty.
            UseCaseFlowStepViewModel startFlow = parentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == hidingFlow.StartStepIntermediaryId);
            UseCaseFlowStepViewModel resumeFlow = parentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == hidingFlow.ResumeStepIntermediaryId);

            //Those flows are the ones hidden by hidingFlow

            long hiddenStepsStart = 0;
            // The range excludes the start and resume steps themselves. A step id that matches no
            // step leaves that bound open at 0 or int.MaxValue. For example, a start step at
            // position 2 and a resume step at 5 give the range 3 to 4.
            long hiddenStepsEnd = int.MaxValue;
            if (startFlow != null)
            {
                hiddenStepsStart = startFlow.Position + 1;
            }
            if (resumeFlow != null)
            {
                hiddenStepsEnd = resumeFlow.Position - 1;
            }

            // ToList evaluates the filter once, at call time, instead of on every enumeration.
            return parentFlow.AlternativeUseCaseFlows.Where(cur =>
            {
                // The hiding flow itself is excluded, matched by IntermediaryId.
                if (cur.IntermediaryId == hidingFlow.IntermediaryId)
                {
                    return false;
                }
                // A sibling is hidden when its own Position, its start step or its resume step
                // falls inside the range.
                if (cur.Position >= hiddenStepsStart && cur.Position <= hiddenStepsEnd)
                {
                    return true;
                }
                UseCaseFlowStepViewModel curStartFlow = parentFlow.UseCaseFlowSteps.FirstOrDefault(step => step.IntermediaryId == cur.StartStepIntermediaryId);
                UseCaseFlowStepViewModel curResumeFlow = parentFlow.UseCaseFlowSteps.FirstOrDefault(step => step.IntermediaryId == cur.ResumeStepIntermediaryId);

                bool startFlowHidden = curStartFlow != null && curStartFlow.Position >= hiddenStepsStart && curStartFlow.Position <= hiddenStepsEnd;
                bool resumeFlowHidden = curResumeFlow != null && curResumeFlow.Position >= hiddenStepsStart && curResumeFlow.Position <= hiddenStepsEnd;
                return startFlowHidden || resumeFlowHidden;
            }).ToList();
        }
        #endregion

        #endregion

        #region Steps
        /// <summary>
        /// Overload that keeps the start and resume steps of a flow visible.
        /// </summary>
        public static bool IsStepHiddenByAlternateFlow(UseCaseFlowStepViewModel currentStep, Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc)
        {
            return IsStepHiddenByAlternateFlow(currentStep, IsFlowSelectedFunc, true);
        }
        public static bool IsStepHiddenByAlternateFlow(UseCaseFlowStepViewModel currentStep, Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc, bool ignoreSharedStartResumeSteps)
        {
            // Only steps that belong to a flow can be hidden.
            if (currentStep == null || !(currentStep.ParentViewModel is UseCaseFlowViewModel))
            {
                return false;
            }
            UseCaseFlowViewModel parent = (UseCaseFlowViewModel)currentStep.ParentViewModel;
            foreach (var childFlow in parent.AlternativeUseCaseFlows)
            {
                if (IsFlowSelectedFunc(childFlow))
                {
                    // First test: the step lies in the step range that the selected child flow
                    // covers.
                    if (GetHiddenSteps(childFlow, parent.UseCaseFlowSteps, ignoreSharedStartResumeSteps).Contains(currentStep) )
                    {
                        return true;
                    }
                    // Otherwise, a selected flow nested anywhere in
                    // childFlow.GetAlternateFlowsRecursive can still hide the step. One without a
                    // start step hides steps before childFlow's Position, and one without a resume
                    // step hides steps at or after it.
                    if (currentStep.Position < childFlow.Position)
                    {
                        if (childFlow.GetAlternateFlowsRecursive().Any(cur => IsFlowSelectedFunc(cur) && cur.StartStepIntermediaryId == Guid.Empty))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (childFlow.GetAlternateFlowsRecursive().Any(cur => IsFlowSelectedFunc(cur) && cur.ResumeStepIntermediaryId == Guid.Empty))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the steps of relevantSteps that lie between the flow's start and resume steps; a
        /// flow with neither step returns all of them.
        /// </summary>
        private static IEnumerable<UseCaseFlowStepViewModel> GetHiddenSteps(UseCaseFlowViewModel flow, IEnumerable<UseCaseFlowStepViewModel> relevantSteps, bool ignoreSharedStartResumeSteps)
        {
            if (flow.StartStepIntermediaryId == Guid.Empty && flow.ResumeStepIntermediaryId == Guid.Empty)
            {
                return relevantSteps;
            }
            UseCaseFlowStepViewModel startFlow = relevantSteps.FirstOrDefault(cur => cur.IntermediaryId == flow.StartStepIntermediaryId);
            UseCaseFlowStepViewModel resumeFlow = relevantSteps.FirstOrDefault(cur => cur.IntermediaryId == flow.ResumeStepIntermediaryId);
            
            long hiddenStepsStart = 0;
            long hiddenStepsEnd = int.MaxValue;
            // With ignoreSharedStartResumeSteps, the start and resume steps stay visible: a start
            // at 2 and a resume at 5 give the range 3 to 4, and without the flag 2 to 5. A missing
            // or unmatched step leaves that bound open.
            if (startFlow != null)
            {
                hiddenStepsStart = startFlow.Position;
                if (ignoreSharedStartResumeSteps)
                {
                    hiddenStepsStart += 1;
                }
            }
            if (resumeFlow != null)
            {
                hiddenStepsEnd = resumeFlow.Position;
                if (ignoreSharedStartResumeSteps)
                {
                    hiddenStepsEnd -= 1;
                }
            }

            // ToList fixes the result at call time.
            return relevantSteps.Where(cur =>
            {
                return cur.Position >= hiddenStepsStart && cur.Position <= hiddenStepsEnd;
            }).ToList();
        }

        #endregion
    }
}
