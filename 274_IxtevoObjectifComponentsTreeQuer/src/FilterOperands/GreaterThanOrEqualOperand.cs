/*
 * Builds a grid filter predicate that keeps a row when its value, read as a number, is at least
 * the number the user typed. FilteringExpression stringifies the input once and returns an
 * expression that calls IsGreaterThanOrEqual for each row. That method gets the row's text through
 * TryGetProperty and parses both sides as doubles. Before it compares them, it may pass the row's
 * number through ValueConverter. The settings are read from this instance each time the predicate
 * runs.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;
using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.FilterOperands
{
    public class GreaterThanOrEqualOperand : FilterOperand
    {
        public bool FilterCaseSensitive { get; set; }
        public string PropertyName { get; set; }
        /// <summary>
        /// Key into the row's AdditionalValues dictionary, with its first and last character
        /// stripped before lookup. It is consulted only if PropertyName does not resolve.
        /// </summary>
        public string AdditionalValueName { get; set; }

        protected override string DefaultDisplayName => "gretaer than or equal";

        public override bool RequiresFilteringInput => true;

        /// <summary>
        /// When set, it converts the parsed row number, not the typed number, using the current
        /// culture. Its result must be a boxed double for the cast below.
        /// </summary>
        public IValueConverter ValueConverter { get; set; }

        public override Expression FilteringExpression(object value)
        {
            var stringValue = string.Empty;
            // A null input throws inside ToString, and the empty catch leaves an empty filter that
            // accepts every row.
            try
            {
                stringValue = value.ToString();
            }
            catch (Exception)
            {
            }

            return (Expression<Func<ViewModel, bool>>) (viewModel => IsGreaterThanOrEqual(viewModel, stringValue));
        }

        private bool IsGreaterThanOrEqual(ViewModel viewModel, string value)
        {
            // An empty filter or a null row passes before any parsing happens.
            if (viewModel is null || string.IsNullOrEmpty(value)) return true;

            if (TryGetProperty(viewModel, out var filterValue))
            {
                // The TryParse results are discarded, so text that is not a number compares as 0.
                // Parsing follows the current culture's number format. Example: for the row "abc"
                // and the filter "5", the test is 0 >= 5, so the row is dropped.
                _ = double.TryParse(filterValue, out var filterItemValue);
                _ = double.TryParse(value, out var filterStringValue);

                if (ValueConverter != null)
                {
                    filterItemValue = (double) ValueConverter.Convert(filterItemValue, typeof(double), null, Thread.CurrentThread.CurrentCulture);
                }
      
                // Equal values pass, because 5 >= 5 is true.
                return filterItemValue >= filterStringValue;
            }

            // Rows with no resolvable value are dropped.
            return false;
        }

        /// <summary>
        /// Resolves a row's text. A public property named by PropertyName wins and yields "" for
        /// null, which parses to 0. Otherwise the AdditionalValues dictionary is searched.
        /// </summary>
        private bool TryGetProperty(object item, out string value)
        {
            if (PropertyName != null)
            {
                var propertyInfo = item.GetType().GetProperty(PropertyName);

                if (propertyInfo is not null)
                {
                    var itemValue = propertyInfo.GetValue(item, null);
                    value = itemValue != null ? itemValue as string ?? itemValue.ToString() : string.Empty;
                    return true;
                }
            }

            if (AdditionalValueName != null)
            {
                var additionalValuesProperty = item.GetType().GetProperty("AdditionalValues");

                if (additionalValuesProperty == null)
                {
                    // Raised when AdditionalValueName is set but the row's type has no
                    // AdditionalValues property.
                    throw new ArgumentException(string.Format("Could not find AdditionalValues-Property on ViewModelType '{0}'", item.GetType().FullName));
                }

                // Drops the first and last character, so "[Qty]" becomes "Qty". Fewer than two
                // characters make Substring throw.
                var propertyKey = AdditionalValueName.Substring(1, AdditionalValueName.Length - 2);
                if (!string.IsNullOrEmpty(propertyKey) && ((System.Collections.Generic.Dictionary<string, object>) additionalValuesProperty.GetValue(item, null)).TryGetValue(propertyKey, out var itemValue) && itemValue != null)
                {
                    value = itemValue.ToString();
                    return true;
                }
            }

            value = string.Empty;
            return false;
        }
    }
}
