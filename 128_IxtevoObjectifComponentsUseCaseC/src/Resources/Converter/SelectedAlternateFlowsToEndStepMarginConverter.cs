/*
 * Computes the left margin that indents an end step under the deepest selected alternate flow.
 * Convert keeps only flows whose ResumeStepIntermediaryId is empty, measures each one's depth with
 * GetFlowLevel by walking ParentViewModel links that are flows, and moves the left edge 28 units
 * per level of the deepest one. An empty list, or no flow without a resume step, gives a zero
 * margin; a missing or mistyped value gives null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    public class SelectedAlternateFlowsToEndStepMarginConverter : IMultiValueConverter
    {
        public static SelectedAlternateFlowsToEndStepMarginConverter Instance = new SelectedAlternateFlowsToEndStepMarginConverter();

        private static readonly Thickness DefaultMargin = new Thickness(0d, 0d, 0d, 0d);
        private const int HorizontalFlowStepOffset = 28;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedAlternateFlowsObj = values.FirstOrDefault() as IEnumerable<UseCaseFlowViewModel>;

            if (selectedAlternateFlowsObj == null)
            {
                return null;
            }

            // Reuses the sequence when it is already a list, so it is not copied.
            var selectedAlternateFlows = selectedAlternateFlowsObj as IList<UseCaseFlowViewModel> ?? selectedAlternateFlowsObj.ToList();

            if (!selectedAlternateFlows.Any())
            {
                return DefaultMargin;
            }

            var lastSelectedFlow = GetLastSelectedFlow(selectedAlternateFlows);

            if (lastSelectedFlow == null)
            {
                return DefaultMargin;
            }

            var flowLevel = GetFlowLevel(lastSelectedFlow);
            // For example, a flow at level 2 gets a left margin of 56.
            var horizontalOffset = HorizontalFlowStepOffset * flowLevel;

            return new Thickness(DefaultMargin.Left + horizontalOffset, DefaultMargin.Top, DefaultMargin.Right, DefaultMargin.Bottom);
        }

        /// <summary>
        /// Counts the flow ancestors and subtracts one: a flow whose parent and grandparent are
        /// flows, with no flow above them, counts 2 and returns 1.
        /// </summary>
        private int GetFlowLevel(UseCaseFlowViewModel flow)
        {
            var level = 0;
            var parentFlow = flow.ParentViewModel as UseCaseFlowViewModel;

            while (parentFlow != null)
            {
                level++;
                parentFlow = parentFlow.ParentViewModel as UseCaseFlowViewModel;
            }
            //starts at 0 so there is no offset of the first level alternate flow step
            return level - 1;
        }

        private UseCaseFlowViewModel GetLastSelectedFlow(IEnumerable<UseCaseFlowViewModel> selectedAlternateFlows)
        {
            // Flows with a resume step are left out of the depth comparison.
            var selectedFlowsWithoutResume = selectedAlternateFlows.Where(cur => cur.ResumeStepIntermediaryId == Guid.Empty).ToList();

            var alternateFlowsWithFlowLevel = new Dictionary<UseCaseFlowViewModel, int>();
            int maxLevel = 0;
            foreach (var selectedFlow in selectedFlowsWithoutResume)
            {
                var flowLevel = GetFlowLevel(selectedFlow);
                alternateFlowsWithFlowLevel[selectedFlow] = flowLevel;
                if (flowLevel > maxLevel)
                {
                    maxLevel = flowLevel;
                }
            }

            if (alternateFlowsWithFlowLevel.Count > 0)
            {
                // When several flows share the deepest level, the first one the dictionary
                // enumerates is returned.
                return alternateFlowsWithFlowLevel.First(cur => cur.Value == maxLevel).Key;
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
