/*
 * Shows an element only when a bound collection of flow steps holds no UseCaseFlowStepViewModel of
 * kind Base, and collapses it otherwise; bindings use it through the shared Instance.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    public class HasNoBasicFlowStepToVisibilityConverter : IMultiValueConverter
    {
        public static HasNoBasicFlowStepToVisibilityConverter Instance = new HasNoBasicFlowStepToVisibilityConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var flowStepsObj = values.ElementAtOrDefault(0) as IEnumerable;

            // A missing or non-enumerable first value collapses the element, unlike an empty list,
            // which shows it.
            if (flowStepsObj == null)
            {
                return Visibility.Collapsed;
            }

            // All is true on an empty sequence, and OfType skips items of other types.
            if (flowStepsObj.OfType<UseCaseFlowStepViewModel>().All(cur => cur.FlowStepKind != FlowStepKind.Base))
            {
                return Visibility.Visible;
            }

            return  Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
