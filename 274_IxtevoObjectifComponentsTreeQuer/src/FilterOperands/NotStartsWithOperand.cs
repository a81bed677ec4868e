/*
 * Builds a grid filter predicate that keeps a view-model row when the text of one of its values
 * does not start with the typed text. FilteringExpression stringifies the input once and returns
 * an expression that calls DoesNotStartWith for each row. DoesNotStartWith gets the row's text
 * through TryGetProperty and negates a culture-aware prefix test. A row whose value cannot be
 * resolved is still dropped, even though the test is negated.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Ixtevo.RiaFramework.RiaViewModel;
using Infragistics.Controls.Grids;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.FilterOperands
{
    public class NotStartsWithOperand : FilterOperand
    {
        /// <summary>
        /// True selects CurrentCulture and false selects CurrentCultureIgnoreCase for the prefix
        /// test.
        /// </summary>
        public bool FilterCaseSensitive { get; set; }
        public string PropertyName { get; set; }
        /// <summary>
        /// Key into the row's AdditionalValues dictionary, with one wrapping character stripped
        /// from each end. It is used only when PropertyName does not resolve.
        /// </summary>
        public string AdditionalValueName { get; set; }

        protected override string DefaultDisplayName => "does not start with";

        public override bool RequiresFilteringInput => true;

        public override Expression FilteringExpression(object value)
        {
            // If the input is null, ToString throws and is swallowed, leaving an empty filter that
            // accepts every row.
            var stringValue = string.Empty;
            try
            {
                stringValue = value.ToString();
            }
            catch (Exception)
            {
            }

            return (Expression<Func<ViewModel, bool>>) (viewModel => DoesNotStartWith(viewModel, stringValue));
        }

        private bool DoesNotStartWith(ViewModel viewModel, string value)
        {
            // Empty filters and null rows pass, so an empty input shows all rows.
            if (viewModel is null || string.IsNullOrEmpty(value)) return true;

            if (TryGetProperty(viewModel, out var filterValue))
            {
                // Example: for the row "Invoice 12" and the filter "inv", ignoring case, the
                // prefix matches and the row is dropped. For the filter "Order", the row is kept.
                return !filterValue.StartsWith(value, FilterCaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
            }

            // Rows with no resolvable value are dropped.
            return false;
        }

        /// <summary>
        /// Resolves a row's text. A public property named by PropertyName wins and turns null into
        /// "". Otherwise the derived key is looked up in AdditionalValues.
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

                // Strips the first and last character, so "[Id]" becomes "Id". A name shorter than
                // two characters makes Substring throw.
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
