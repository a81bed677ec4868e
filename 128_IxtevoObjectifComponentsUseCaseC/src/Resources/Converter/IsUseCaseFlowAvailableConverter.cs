/*
 * Decides whether an alternate flow can still be picked, given the alternate flows already
 * selected. The basic flow, a flow already selected, and any flow when nothing is selected are
 * available. Otherwise a flow is refused when it or one of its parent flows would hide a selected
 * flow, or when a selected flow hides its start or resume step. An accepted flow is then checked
 * again as its parent flow, so availability must hold at every level up to the basic flow.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    /// <summary>
    /// Converts if the <see cref="UseCaseFlowViewModel"/> is available for selection.
    /// </summary>
    public class IsUseCaseFlowAvailableConverter : IMultiValueConverter
    {
        public static IsUseCaseFlowAvailableConverter Instance = new IsUseCaseFlowAvailableConverter();
        
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // ElementAt needs at least two bound values; a second value that is not a flow
            // collection counts as an empty selection, which makes every non-null flow available.
            UseCaseFlowViewModel currentFlow = values.ElementAt(0) as UseCaseFlowViewModel;
            IEnumerable<UseCaseFlowViewModel> selectedAlternateFlows = values.ElementAt(1) as IEnumerable<UseCaseFlowViewModel> ?? Enumerable.Empty<UseCaseFlowViewModel>();
            return IsFlowAvailable(currentFlow, selectedAlternateFlows);
        }

        /// <summary>
        /// Returns whether the alternate flow is available.
        /// </summary>
        private bool IsFlowAvailable(UseCaseFlowViewModel currentFlow, IEnumerable<UseCaseFlowViewModel> selectedAlternateFlows)
        {
            if (currentFlow is null)
            {
                return false;
            }

            // This is the basic (main) flow, it's always selectable.
            if (currentFlow == currentFlow.BasicFlow)
            {
                return true;
            }

            // all flows are possible
            if (selectedAlternateFlows.Count() == 0)
            {
                return true;
            }

            if (selectedAlternateFlows.Contains(currentFlow))
            {
                return true;
            }


            foreach (UseCaseFlowViewModel selectedAlternateFlow in selectedAlternateFlows)
            {
                // This asks whether currentFlow, or a parent of it, would hide the selected flow,
                // so choosing currentFlow would conflict with the selection.
                if (HiddenFlowAndStepsService.IsHiddenByFlowOrParentFlow(selectedAlternateFlow, currentFlow))
                {
                    return false;
                }
            }

            UseCaseFlowViewModel parentFlow = currentFlow.ParentViewModel as UseCaseFlowViewModel;
            if (parentFlow is null)
            {
                return false;
            }

            // Start and resume ids are looked up only among the parent flow's own steps.
            UseCaseFlowStepViewModel startStep = parentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == currentFlow.StartStepIntermediaryId);
            UseCaseFlowStepViewModel resumeStep = parentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == currentFlow.ResumeStepIntermediaryId);

            if (startStep == null && resumeStep == null)
            {
                // When no existing start/resume step is set, return true when no other alternate flow is selected.
                return selectedAlternateFlows.Count() == 0;
            }

            Func<UseCaseFlowViewModel, bool> IsFlowSelectedFunc = flow => selectedAlternateFlows.Contains(flow);
            bool isStepOutsideOfRange = HiddenFlowAndStepsService.IsStepHiddenByAlternateFlow(startStep, IsFlowSelectedFunc);
            bool isResumeStepOutsideOfRange = HiddenFlowAndStepsService.IsStepHiddenByAlternateFlow(resumeStep, IsFlowSelectedFunc);

            if (!isStepOutsideOfRange &&
                !isResumeStepOutsideOfRange)
            {
                // Both attachment steps are visible, so the parent flow must be available too; the
                // recursion stops at the basic flow or at a flow without a parent flow.
                return IsFlowAvailable(parentFlow, selectedAlternateFlows);
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
