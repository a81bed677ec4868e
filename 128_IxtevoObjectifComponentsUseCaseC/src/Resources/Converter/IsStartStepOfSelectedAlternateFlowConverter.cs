/*
 * Gives true when the bound flow step is where one of the selected alternate flows starts, by
 * comparing the step's IntermediaryId with each flow's StartStepIntermediaryId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    public class IsStartStepOfSelectedAlternateFlowConverter : IMultiValueConverter
    {
        public static IsStartStepOfSelectedAlternateFlowConverter Instance = new IsStartStepOfSelectedAlternateFlowConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var flowStepView = values.ElementAtOrDefault(0) as UseCaseFlowStepViewModel;
            var selectedAlternateFlowsObj = values.ElementAtOrDefault(1) as IEnumerable<UseCaseFlowViewModel>;

            // A missing step, a second value that is not a sequence of flow view models, or an
            // empty sequence all give false.
            if (flowStepView == null || selectedAlternateFlowsObj == null || !selectedAlternateFlowsObj.Any())
            {
                return false;
            }

            // The Guid.Empty check keeps a flow with no start step from matching a step whose id
            // is also empty.
            return selectedAlternateFlowsObj.Any(flow => flow.StartStepIntermediaryId != Guid.Empty && flow.StartStepIntermediaryId == flowStepView.IntermediaryId);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
