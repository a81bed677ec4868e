/*
 * A multi-value converter that narrows an operator list to the operators that fit the value kind
 * of the property chosen in the "ContextEntity" parameter. It expects the operators in values[0]
 * and the parameter list in values[1]. It walks from ContextEntity's selected value, to that
 * value's "Property" sub-parameter, to the sub-parameter's selected value, and takes ValueKind
 * from there. Any missing link returns Binding.DoNothing, which leaves the binding target as it
 * was. It returns a filtered ListCollectionView over the original list.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
    public class FilteredOperatorsConverter : IMultiValueConverter
    {
        public static readonly FilteredOperatorsConverter Instance = new FilteredOperatorsConverter();
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var parameters = values[1] as IEnumerable<StaticParameterListModel>;

            if (parameters == null) return Binding.DoNothing;

            //  Wert der 'owning' property bestimmen
            var owningParam = parameters.FirstOrDefault(para => para.Id == "ContextEntity");
            // Without a selected context entity there is no property to filter by.
            if (owningParam == null || owningParam.SelectedValue == null) return Binding.DoNothing;

            var property = owningParam.SelectedValue.SubParameter.FirstOrDefault(para => para.Id == "Property");
            // The property comes from the selected entity's own sub-parameters, not from the
            // top-level list.
            if (property == null || property.SelectedValue == null) return Binding.DoNothing;
            var propertyParam = property.SelectedValue;

            var operatorList = values[0] as IList;
            if (operatorList == null) return Binding.DoNothing;

            //  View init
            var lcVw = new ListCollectionView(operatorList);
            if (lcVw == null) return Binding.DoNothing;

            //  Initial filtern mit Parametern der Property der übergeordneten Entity
            lcVw.Filter = item =>
            {
                var op = item as ParameterListValueModel;
                // Items that are not ParameterListValueModel always pass the filter.
                if (op == null) return true;

                // An operator is kept when its ValueKind contains every flag of the property's
                // kind. An operator with flags A|B is kept for a property of kind A and dropped
                // for A|C, and a property kind of zero keeps every operator.
                return op.ValueKind.HasFlag(propertyParam.ValueKind);
            };

            return lcVw;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The conversion is one-way.
            throw new NotSupportedException();
        }

        #endregion
    }
}
