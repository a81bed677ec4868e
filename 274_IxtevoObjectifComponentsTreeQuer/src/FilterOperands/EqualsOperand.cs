/*
 * Provides an equals filter for grid rows of view models. The typed filter text is compared with
 * the text of a property or an AdditionalValues entry, read by reflection. FilteringExpression
 * wraps the text in an expression that calls IsEqual for each row, and IsEqual fetches the row's
 * text through TryGetProperty. The expression keeps a reference to this operand, so PropertyName,
 * AdditionalValueName and FilterCaseSensitive are read when rows are evaluated, not when the
 * expression is built.
 */
using Infragistics.Controls.Grids;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.FilterOperands
{
    public class EqualsOperand : FilterOperand
    {
        public bool FilterCaseSensitive { get; set; }

        public string PropertyName { get; set; }

        public string AdditionalValueName { get; set; }

        protected override string DefaultDisplayName
        {
            get
            {
                return "equals";
            }
        }

        public override bool RequiresFilteringInput
        {
            get
            {
                return true;
            }
        }

        public override Expression FilteringExpression(object value)
        {
            var stringValue = string.Empty;
            // If value is null, ToString throws and the catch leaves the text empty. IsEqual then
            // lets every row through.
            try
            {
                stringValue = value.ToString();
            }
            catch (Exception)
            { }
            // Filter function to find out if the grid row should be visible or not
            Expression<Func<ViewModel, bool>> filter = viewModel => IsEqual(viewModel, stringValue);
            return filter;
        }

        private bool IsEqual(ViewModel viewModel, string value)
        {
            // An empty filter shows all rows, so clearing the input removes the filter's effect.
            if (viewModel == null || string.IsNullOrEmpty(value))
            {
                return true;
            }
            // A row whose property holds null yields an empty string here, so it fails any
            // non-empty filter. A row with no value at all is hidden as well.
            if (this.TryGetProperty(viewModel, out var rowValue))
            {
                // The comparison covers the whole string under the current culture. With
                // FilterCaseSensitive false, the filter abc matches ABC but not abcd.
                return rowValue.Equals(value, FilterCaseSensitive
                    ? StringComparison.CurrentCulture
                    : StringComparison.CurrentCultureIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Public, so other code can read a row's text the same way. A found property wins even
        /// when it holds null, and the dictionary is tried only otherwise.
        /// </summary>
        public bool TryGetProperty(object item, out string value)
        {
            if (PropertyName != null)
            {
                PropertyInfo propInfo = item.GetType().GetProperty(PropertyName);
                if (propInfo != null)
                {
                    var stringPropValue = propInfo.GetValue(item, null);
                    if (stringPropValue != null)
                    {
                        value = stringPropValue as string ?? stringPropValue.ToString();
                    }
                    else
                    {
                        value = string.Empty;
                    }
                    //any time that you have a property, it should exist so just returning the result here... 
                    return true;
                }
            }

            // ReSharper disable once InvertIf
            if (AdditionalValueName != null)
            {
                var additionalValuesPropertyInfo = item.GetType().GetProperty("AdditionalValues");
                if (additionalValuesPropertyInfo == null)
                {
                    throw new ArgumentException(
                        $"Could not find AdditionalValues-Property on ViewModelType '{item.GetType().FullName}'");
                }
                var additionalValues =
                    (Dictionary<string, object>)additionalValuesPropertyInfo.GetValue(item, null);
                // One character is removed from each end of the stored name, so a quoted "Code" is
                // looked up as Code.
                var additionalValueName =
                    AdditionalValueName.Substring(
                        1,
                        AdditionalValueName.Length - 2); // Remove quotes from AdditionalValueName
                if (!string.IsNullOrEmpty(additionalValueName))
                {
                    if (additionalValues.TryGetValue(additionalValueName, out var additionalValue))
                    {
                        if (additionalValue != null)
                        {
                            // Dictionary entries are compared by their ToString text. A missing
                            // key or a null entry makes IsEqual hide the row.
                            value = additionalValue.ToString();
                            return true;
                        }
                    }
                }
            }
            value = string.Empty;
            return false;
        }
    }
}
