/*
 * Gives true when a bound collection of flow steps holds no UseCaseFlowStepViewModel of kind Base;
 * bindings use it through the shared Instance.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    public class HasNoBasicFlowStepToBoolConverter : IMultiValueConverter
    {
        public static HasNoBasicFlowStepToBoolConverter Instance = new HasNoBasicFlowStepToBoolConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var flowStepsObj = values.ElementAtOrDefault(0) as IEnumerable;

            // A missing first value, or one that is not enumerable, gives false.
            if (flowStepsObj == null)
            {
                return false;
            }

            // OfType skips other items, and All is true on an empty sequence, so an empty list
            // gives true.
            return flowStepsObj.OfType<UseCaseFlowStepViewModel>().All(cur => cur.FlowStepKind != FlowStepKind.Base);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
