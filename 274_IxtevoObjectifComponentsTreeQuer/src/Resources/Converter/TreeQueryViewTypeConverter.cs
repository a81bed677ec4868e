/*
 * Two WPF value converters for tree-query views. ComboBoxItemsToEnumValueConverter maps an enum
 * value to the KeyValuePair<Enum, object> item that holds it in an ItemCollection passed as the
 * converter parameter, and maps that pair back to its key, so a combo box selection can bind to an
 * enum property. SortLocalizedViewTypesConverter returns a sorted copy of view types, ordered by
 * names localized through LocalizationConverter with the "CustomizedViewDialog_" prefix and the
 * current UI culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using System.Windows.Data;
using System.Linq.Expressions;
using System.Threading;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter {
    class ComboBoxItemsToEnumValueConverter : IValueConverter {
        private static ComboBoxItemsToEnumValueConverter _instance = new ComboBoxItemsToEnumValueConverter();
        public static ComboBoxItemsToEnumValueConverter Instance { get { return _instance; } }

        #region Implementation IValueConverter

        /// <summary>
        /// Scans the parameter's SourceCollection and returns the first pair whose key equals the
        /// value. Without an ItemCollection parameter, or without a match, the original value is
        /// returned unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            ItemCollection arr = parameter as ItemCollection;
            if (arr != null) {
                foreach (KeyValuePair<Enum, object> el in arr.SourceCollection) {
                    if (el.Key.Equals(value)) {
                        return el;
                    }
                }
            }

            return value;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // The as-cast to a nullable pair yields null for any value that is not such a pair,
            // and that value is then passed through unchanged.
            var arr = value as KeyValuePair<Enum, object>?;
            if (arr != null) {
                return arr.Value.Key;
            }

            return value;
        }

        #endregion
    }

    public class SortLocalizedViewTypesConverter : IValueConverter {
        public static SortLocalizedViewTypesConverter Instance = new SortLocalizedViewTypesConverter();

        #region IValueConverter Implementation

        /// <summary>
        /// For a non-enumerable value, DoNothing keeps the target's current value. ToList copies
        /// the items, so sorting does not reorder the source collection.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (!(value is IEnumerable<ViewTypeViewModel>)) {
                return Binding.DoNothing;
            }

            LocalizedViewTypeNameComparer comparer = new LocalizedViewTypeNameComparer();
            var viewtypes = (value as IEnumerable<ViewTypeViewModel>).ToList();
            viewtypes.Sort(comparer);
            return viewtypes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        #endregion

        #region Class LocalizedViewTypeNameComparer

        public class LocalizedViewTypeNameComparer : IComparer<ViewTypeViewModel> {
            /// <summary>
            /// Both names are localized on every comparison. If either cannot be produced as a
            /// string, the two entries are treated as equal, and otherwise string.CompareTo orders
            /// them by the current culture.
            /// </summary>
            public int Compare(ViewTypeViewModel x, ViewTypeViewModel y) {
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                var xName = CoreComponent.CoreXaml.Converters.LocalizationConverter.Instance.Convert(x.FullyQualifiedName, typeof(string), "CustomizedViewDialog_", culture) as string;
                var yName = CoreComponent.CoreXaml.Converters.LocalizationConverter.Instance.Convert(y.FullyQualifiedName, typeof(string), "CustomizedViewDialog_", culture) as string;

                if ((xName == null) || (yName == null)) {
                    return 0;
                }

                return xName.CompareTo(yName);
            }
        }

        #endregion
    }
}
