/*
 * Decides whether a use case flow step or an alternate flow is shown, given the alternate flows
 * the user has selected. The converter reads the selection and the item from a multi-binding and
 * asks HiddenFlowAndStepsService whether a selected flow hides the step, or whether the flow is
 * selected and not hidden by another selected flow. The internal helper computes such answers from
 * positions: a flow with start and resume steps hides the range between them in its parent flow, a
 * flow with neither hides everything, and hiding carries over from a hiding flow's parent flows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    /// <summary>
    /// Converts a flow step to a bool if that step is visible because it's in a selected alternate flow.
    /// </summary>
    public class IsStepOrFlowInSelectedFlowsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Instance.
        /// </summary>
        public static IsStepOrFlowInSelectedFlowsConverter Instance = new IsStepOrFlowInSelectedFlowsConverter();

        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<ViewModel> selectedAlternateFlows = values.ElementAtOrDefault(0) as IEnumerable<ViewModel>;

            // The second value is tried both as a step and as a flow, and the step test below is
            // applied first.
            UseCaseFlowStepViewModel currentStep = values.ElementAtOrDefault(1) as UseCaseFlowStepViewModel;
            UseCaseFlowViewModel currentFlow = values.ElementAtOrDefault(1) as UseCaseFlowViewModel;

            // A first value that is not a flow collection, or a second value that is neither type,
            // makes the item invisible.
            if (selectedAlternateFlows == null || (currentStep == null && currentFlow == null))
            {
                return false;
            }

            // A first value that is not a flow collection has already returned false above, so
            // selectedAlternateFlows is not null when this lambda is called.
            Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc = flow => selectedAlternateFlows.Contains(flow);

            if (currentStep != null)
            {
                // The service answers whether the step is hidden, so its result is inverted to
                // mean visible.
                return !HiddenFlowAndStepsService.IsStepHiddenByAlternateFlow(currentStep, IsFlowSelectedFunc);
            }

            if (currentFlow != null)
            {
                // An unselected flow is never shown, even when nothing hides it.
                if (!IsFlowSelectedFunc(currentFlow))
                {
                    return false;
                }

                // A selected flow is still hidden when another selected flow, or a parent of that
                // flow, hides it.
                return !HiddenFlowAndStepsService.IsFlowHiddenByAnyAlternateFlow(currentFlow, IsFlowSelectedFunc);
            }

            return true;
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    internal static class HiddenFlowAndStepsHelper
    {
        /// <summary>
        /// Returns whether flow is hidden by any other selected flow (because there is overlap of steps).
        /// </summary>
        internal static bool IsFlowHiddenByAnyAlternateFlow(UseCaseFlowViewModel currentFlow, Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc)
        {
            // A flow without a parent flow has no siblings that could hide it, so it is never
            // hidden.
            if (currentFlow is null || !(currentFlow.ParentViewModel is UseCaseFlowViewModel parentFlow))
            {
                return false;
            }

            // Only siblings under the same parent are tested, but each sibling's own parent flows
            // are considered through IsHiddenByFlowOrParentFlow.
            foreach (UseCaseFlowViewModel flow in parentFlow.AlternativeUseCaseFlows)
            {
                // if we are testing the selected flow, it can't be hidden/unavailable.
                if (IsFlowSelectedFunc(flow) && flow != currentFlow && IsHiddenByFlowOrParentFlow(currentFlow, flow))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns whether flowToCheck is hidden by hidingFlow or one of its parents.
        /// </summary>
        internal static bool IsHiddenByFlowOrParentFlow(UseCaseFlowViewModel flowToCheck, UseCaseFlowViewModel hidingFlow)
        {
            if (flowToCheck is null || hidingFlow is null)
            {
                return false;
            }

            // Walks from hidingFlow up its parent flows, so a flow hidden by any ancestor of
            // hidingFlow also counts; if hidingFlow sits inside flow P and P's range covers
            // flowToCheck among P's siblings, the result is true.
            for (UseCaseFlowViewModel currentFlow = hidingFlow; currentFlow != null; currentFlow = currentFlow.ParentViewModel as UseCaseFlowViewModel)
            {
                var list = GetHiddenFlows(currentFlow);
                if (flowToCheck != currentFlow &&
                    list.Contains(flowToCheck))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns list of <see cref="UseCaseFlowViewModel"/> hidden by given flow.
        /// </summary>
        private static IEnumerable<UseCaseFlowViewModel> GetHiddenFlows(UseCaseFlowViewModel hidingFlow)
        {
            // Only siblings of hidingFlow, the other alternate flows of its parent, can be hidden
            // by it.
            UseCaseFlowViewModel parentFlow = hidingFlow.ParentViewModel as UseCaseFlowViewModel;
            if (parentFlow is null)
            {
                return Enumerable.Empty<UseCaseFlowViewModel>();
            }

            if (hidingFlow.StartStepIntermediaryId == Guid.Empty && hidingFlow.ResumeStepIntermediaryId == Guid.Empty)
            {
                // No start, no resume step, all other flows are hidden.
                return parentFlow.AlternativeUseCaseFlows.Except(new[] { hidingFlow });
            }

            // An id that matches none of the parent's steps leaves that side of the range open.
            UseCaseFlowStepViewModel startStep = parentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == hidingFlow.StartStepIntermediaryId);
            UseCaseFlowStepViewModel resumeStep = parentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == hidingFlow.ResumeStepIntermediaryId);

            // The range lies strictly between the start and resume steps: start at 2 and resume at
            // 5 covers 3 and 4, a missing resume step runs up to int.MaxValue, and a missing start
            // step begins at 0.
            long hiddenStepsStart = 0;
            long hiddenStepsEnd = int.MaxValue;

            if (startStep != null)
            {
                hiddenStepsStart = startStep.Position + 1;
            }

            if (resumeStep != null)
            {
                hiddenStepsEnd = resumeStep.Position - 1;
            }

            return parentFlow.AlternativeUseCaseFlows
                .Where(cur =>
                {
                    if (cur.IntermediaryId == hidingFlow.IntermediaryId)
                    {
                        // Don't let the flow hide itself.
                        return false;
                    }
                    // The sibling's own Position is compared with the step range, so a sibling at
                    // position 3 falls in the range 3..4.
                    if (cur.Position >= hiddenStepsStart && cur.Position <= hiddenStepsEnd)
                    {
                        // flow is fully in the range.
                        return true;
                    }

                    // test if start/resume steps are also out-of-scope.
                    var curStartStep = parentFlow.UseCaseFlowSteps.FirstOrDefault(step => step.IntermediaryId == cur.StartStepIntermediaryId);
                    var curResumeStep = parentFlow.UseCaseFlowSteps.FirstOrDefault(step => step.IntermediaryId == cur.ResumeStepIntermediaryId);
                    // Otherwise the sibling is still hidden when its start or resume step exists
                    // and lies inside the range; for range 3..4, a sibling at position 1 that
                    // resumes at step 4 is hidden. Both flags are true in that inside case.
                    bool startStepOutsideRange = curStartStep != null && (curStartStep.Position >= hiddenStepsStart && curStartStep.Position <= hiddenStepsEnd);
                    bool resumeStepOutsideRange = curResumeStep != null && (curResumeStep.Position >= hiddenStepsStart && curResumeStep.Position <= hiddenStepsEnd);
                    return startStepOutsideRange || resumeStepOutsideRange;
                }).ToList();
        }

        /// <summary>
        /// Returns whether step is hidden by flow.
        /// </summary>
        internal static bool IsStepHiddenByAlternateFlow(UseCaseFlowStepViewModel currentStep, Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc)
        {
            // Passing true keeps a flow's own start and resume steps out of the hidden range, so
            // they stay visible.
            return IsStepHiddenByAlternateFlow(currentStep, IsFlowSelectedFunc, true);
        }

        /// <summary>
        /// Returns whether step is hidden by flow.
        /// </summary>
        internal static bool IsStepHiddenByAlternateFlow(UseCaseFlowStepViewModel currentStep, Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc, bool ignoreSharedStartResumeSteps)
        {
            // Only steps whose parent is a flow are tested against that flow's alternate flows;
            // any other step is never hidden.
            if (currentStep == null || !(currentStep.ParentViewModel is UseCaseFlowViewModel selectedFlow))
            {
                return false;
            }

            UseCaseFlowViewModel parentFlow = (UseCaseFlowViewModel)currentStep.ParentViewModel;

            foreach (UseCaseFlowViewModel flow in parentFlow.AlternativeUseCaseFlows)
            {
                // Unselected alternate flows never hide a step.
                if (IsFlowSelectedFunc(flow))
                {
                    // Direct range test: the step lies between this flow's start and resume steps,
                    // or the flow has neither and hides every step.
                    if (GetHiddenSteps(flow, parentFlow.UseCaseFlowSteps, ignoreSharedStartResumeSteps).Contains(currentStep))
                    {
                        return true;
                    }
                    else
                    {
                        // Outside the range, nested selections can still hide the step: a step
                        // before the alternate flow's position is hidden when a selected flow from
                        // GetAlternateFlowsRecursive has no start step, and a step at or after it
                        // is hidden when such a flow has no resume step. continue moves on to the
                        // next alternate flow.
                        if (currentStep.Position < flow.Position)
                        {
                            if (!flow.GetAlternateFlowsRecursive().Any(cur => IsFlowSelectedFunc(cur) && cur.StartStepIntermediaryId == Guid.Empty))
                            {
                                continue;
                            }
                            return true;
                        }
                        else
                        {
                            if (flow.GetAlternateFlowsRecursive().Any(cur => IsFlowSelectedFunc(cur) && cur.ResumeStepIntermediaryId == Guid.Empty))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private static IEnumerable<UseCaseFlowStepViewModel> GetHiddenSteps(UseCaseFlowViewModel flow, IEnumerable<UseCaseFlowStepViewModel> relevantSteps, bool ignoreSharedStartResumeSteps)
        {
            // A flow with neither id set hides every given step.
            if (flow.StartStepIntermediaryId == Guid.Empty && flow.ResumeStepIntermediaryId == Guid.Empty)
            {
                // No start nor resume steps
                return relevantSteps;
            }

            UseCaseFlowStepViewModel startStep = relevantSteps.FirstOrDefault(cur => cur.IntermediaryId == flow.StartStepIntermediaryId);
            UseCaseFlowStepViewModel resumeStep = relevantSteps.FirstOrDefault(cur => cur.IntermediaryId == flow.ResumeStepIntermediaryId);

            // With start at 2 and resume at 5, the range is 3..4 when shared steps are ignored and
            // 2..5 when they are not; a missing step leaves that bound at 0 or int.MaxValue.
            long hiddenStepsStart = 0;
            long hiddenStepsEnd = int.MaxValue;
            if (startStep != null)
            {
                hiddenStepsStart = startStep.Position;
                if (ignoreSharedStartResumeSteps)
                {
                    hiddenStepsStart += 1;
                }
            }

            if (resumeStep != null)
            {
                hiddenStepsEnd = resumeStep.Position;
                if (ignoreSharedStartResumeSteps)
                {
                    hiddenStepsEnd -= 1;
                }
            }

            return relevantSteps.Where(cur => cur.Position >= hiddenStepsStart && cur.Position <= hiddenStepsEnd).ToList();
        }
    }
}
