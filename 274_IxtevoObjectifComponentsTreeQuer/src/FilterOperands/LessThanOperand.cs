/*
 * Provides a less-than filter for grid rows of view models, comparing numbers parsed from text.
 * FilteringExpression turns the typed value into a string and returns an expression that calls
 * IsLessThan for each row. That method reads the row's text through TryGetProperty, parses both
 * sides as doubles, and can rescale the row number with ValueConverter before comparing. The
 * expression refers back to this operand, so later changes to its properties affect rows evaluated
 * afterwards.
 */
using Infragistics.Controls.Grids;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.FilterOperands
{
    public class LessThanOperand : FilterOperand
    {
        public bool FilterCaseSensitive { get; set; }

        public string PropertyName { get; set; }

        public string AdditionalValueName { get; set; }

        protected override string DefaultDisplayName
        {
            get
            {
                return "less than";
            }
        }

        public override bool RequiresFilteringInput
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Optional converter applied to the parsed row number only; the filter number stays as
        /// typed. Its result is unboxed to double, so it has to return a boxed double.
        /// </summary>
        public IValueConverter ValueConverter { get; set; }

        public override Expression FilteringExpression(object value)
        {
            var stringValue = string.Empty;
            try
            {
                // A null value throws inside ToString. The catch keeps the empty string, so every
                // row passes.
                stringValue = value.ToString();
            }
            catch (Exception)
            { }
            // Filter function to find out if the grid row should be visible or not
            Expression<Func<ViewModel, bool>> filter = viewModel => IsLessThan(viewModel, stringValue);
            return filter;
        }

        private bool IsLessThan(ViewModel viewModel, string value)
        {
            // An empty filter lets every row through.
            if (viewModel == null || string.IsNullOrEmpty(value))
            {
                return true;
            }
            if (this.TryGetProperty(viewModel, out var rowValue))
            {
                // Both parses use the current culture, and a failed parse leaves 0. A row holding
                // abc compares as 0, so a filter of 5 shows it, while a non-numeric filter such as
                // x acts as "less than 0".
                double.TryParse(rowValue, out var rowValueDouble);
                double.TryParse(value, out var requiredValue);
                if (this.ValueConverter != null)
                {
                    rowValueDouble = (double)this.ValueConverter.Convert(rowValueDouble, typeof(double), null, System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                // The comparison is strict. With a filter of 10, a row value of 9.99 is shown and
                // 10 is hidden.
                return rowValueDouble < requiredValue;
            }
            return false;
        }

        private bool TryGetProperty(object item, out string value)
        {
            if (PropertyName != null)
            {
                PropertyInfo propInfo = item.GetType().GetProperty(PropertyName);
                if (propInfo != null)
                {
                    // A null property becomes an empty string, which parses as 0, so such a row
                    // passes any positive filter.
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
                // One character is removed from each end, so a quoted "Amount" is looked up as
                // Amount.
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
                            value = additionalValue.ToString();
                            return true;
                        }
                    }
                }
            }
            // A row with no value at all is hidden by IsLessThan, unlike a row whose property is
            // merely null.
            value = string.Empty;
            return false;
        }
    }
}
