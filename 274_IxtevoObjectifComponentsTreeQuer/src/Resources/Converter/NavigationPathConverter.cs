/*
 * WPF value converters that look up entries in a ListCollectionView whose source holds
 * KeyValuePair<string, ViewTypePropertyViewModel> items, where the key is a navigation path and
 * the value describes one property reachable through it. AcceptedValuesConverter,
 * PropertiesFromNavigationPathConverter, PropertyTypeKindConverter and SelectedPropertyConverter
 * each receive that view as binding value 0, plus a navigation path and, for most, a property
 * name, taken either from XML node lists or from plain strings. They return accepted values, the
 * sorted properties of a path, a property's type kind, or the matching pair itself.
 * NavigationPathConverter maps path strings to display names through a dictionary held in a
 * dependency property. SelectedPropertyConverter is the only two-way converter: its ConvertBack
 * writes a chosen pair back into binding slots 2 to 4.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using System.Windows.Data;
using System.Windows;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter {
    /// <summary>
    /// The constructor is private, so the static Instance field is the only way to obtain this
    /// converter.
    /// </summary>
    public class AcceptedValuesConverter : IMultiValueConverter {
        private AcceptedValuesConverter() { }

        #region IMultiValueConverter Implementation

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // Any other shape of input, or a lookup that finds nothing, yields an empty
            // List<string> rather than null, so a bound list always gets a usable source.
            if ((values.Count() == 3) &&
                (values[0] is ListCollectionView) &&
                (values[1] is IEnumerable<XmlNode>) &&
                (values[2] is IEnumerable<XmlNode>)) {
                IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> sourceCollection =
                    (values[0] as ListCollectionView).SourceCollection.Cast<KeyValuePair<string, ViewTypePropertyViewModel>>();
                // FirstOrDefault can return null for an empty node list, so both nodes are checked
                // before .Value is read inside the lambda.
                XmlNode navPath = (values[1] as IEnumerable<XmlNode>).FirstOrDefault();
                XmlNode propertyName = (values[2] as IEnumerable<XmlNode>).FirstOrDefault();
                KeyValuePair<string, ViewTypePropertyViewModel> result = sourceCollection.FirstOrDefault(p => (navPath != null) && (propertyName != null) && (p.Key == navPath.Value) && (p.Value.PropertyName == propertyName.Value));
                // FirstOrDefault returns a default pair with null key and null value when nothing
                // matches, so comparing against default(...) separates a real hit from no hit.
                if (!result.Equals(default(KeyValuePair<string, ViewTypePropertyViewModel>))) {
                    return result.Value.AcceptedValues;
                }
            }

            return new List<string>();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Created once at type load and shared by every binding that references it.
        /// </summary>
        public static AcceptedValuesConverter Instance = new AcceptedValuesConverter();

        #endregion
    }

    /// <summary>
    /// Deriving from Freezable lets this converter live in resources and have NavigationPathNames
    /// set through a binding.
    /// </summary>
    class NavigationPathConverter : Freezable, IValueConverter {
        /// <summary>
        /// The default is null, and until a dictionary is set Convert hands every value back
        /// unchanged.
        /// </summary>
        public static readonly DependencyProperty NavigationPathNamesProperty =
            DependencyProperty.Register("NavigationPathNames", typeof(Dictionary<string, string>), typeof(NavigationPathConverter), new UIPropertyMetadata(null));


        public Dictionary<string, string> NavigationPathNames {
            get { return (Dictionary<string, string>)GetValue(NavigationPathNamesProperty); }
            set { SetValue(NavigationPathNamesProperty, value); }
        }

        #region IValueConverter Implementation

        /// <summary>
        /// With NavigationPathNames {"A.B" -&gt; "Orders"}, "A.B" becomes "Orders", while "X" or
        /// any non-string value is returned as is.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if ((value is string) &&
                (NavigationPathNames != null) &&
                (NavigationPathNames.ContainsKey((string)value))) {
                return NavigationPathNames[(string)value];
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        #endregion

        public NavigationPathConverter() { }

        /// <summary>
        /// Freezable requires this factory to create new instances, for example when the converter
        /// is cloned.
        /// </summary>
        protected override Freezable CreateInstanceCore() {
            return new NavigationPathConverter();
        }
    }

    public class PropertiesFromNavigationPathConverter : IMultiValueConverter {
        public static PropertiesFromNavigationPathConverter Instance = new PropertiesFromNavigationPathConverter();

        #region IMultiValueConverter Implementation

        /// <summary>
        /// Expects the collection view at index 0 and an XML node list at index 1. It returns a
        /// lazily evaluated query of every pair whose key equals the first node's value, ordered by
        /// LocalizedName. An empty node list gives an empty sequence, and a wrong shape gives null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if ((values.Count() == 2) &&
                (values[1] is IEnumerable<XmlNode>) &&
                (values[0] is ListCollectionView)) {
                XmlNode navigationPath = (values[1] as IEnumerable<XmlNode>).FirstOrDefault();
                IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> sourceCollection =
                    (values[0] as ListCollectionView).SourceCollection.Cast<KeyValuePair<string, ViewTypePropertyViewModel>>();
                return sourceCollection.Where(p => (navigationPath != null) && (p.Key == navigationPath.Value)).OrderBy(p => p.Value.LocalizedName);
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class PropertyTypeKindConverter : IMultiValueConverter {
        private PropertyTypeKindConverter() { }

        #region IMultiValueConverter Implementation

        /// <summary>
        /// Same lookup as AcceptedValuesConverter, but the path and property name arrive as plain
        /// strings. It returns the boxed PropertyTypeKind of the matching entry, or null when there
        /// is no match or the inputs have the wrong shape.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if ((values.Count() == 3) &&
                (values[0] is ListCollectionView) &&
                (values[1] is string) &&
                (values[2] is string)) {
                IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> sourceCollection =
                    (values[0] as ListCollectionView).SourceCollection.Cast<KeyValuePair<string, ViewTypePropertyViewModel>>();
                string navPath = values[1] as string;
                string propertyName = values[2] as string;
                KeyValuePair<string, ViewTypePropertyViewModel> result = sourceCollection.FirstOrDefault(p => (p.Key == navPath) && (p.Value.PropertyName == propertyName));
                if (!result.Equals(default(KeyValuePair<string, ViewTypePropertyViewModel>))) {
                    return result.Value.PropertyTypeKind;
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        #endregion

        #region Singleton

        public static PropertyTypeKindConverter Instance = new PropertyTypeKindConverter();

        #endregion
    }

    public class SelectedPropertyConverter : IMultiValueConverter {
        public static SelectedPropertyConverter Instance = new SelectedPropertyConverter();


        /// <summary>
        /// Five values are required, but only the first four are type-checked and values[4] is
        /// never read here; slot 4 exists as the target for ConvertBack's type kind. PropertyKind
        /// is compared through its ToString form against the string in slot 3.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if ((values.Count() == 5) &&
                (values[0] is ListCollectionView) &&
                (values[1] is string) && (values[2] is string) && (values[3] is string)) {
                IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> sourceCollection =
                    (values[0] as ListCollectionView).SourceCollection.Cast<KeyValuePair<string, ViewTypePropertyViewModel>>();
                string navPath = values[1] as string;
                string propertyName = values[2] as string;
                string propertyKind = values[3] as string;
                // The result is the boxed pair itself; with no match it is the default pair, whose
                // key and value are null.
                return sourceCollection.FirstOrDefault(p => (p.Key == navPath) &&
                                                            (p.Value.PropertyName == propertyName) &&
                                                            (p.Value.PropertyKind.ToString() == propertyKind));
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            // Every slot starts as Binding.DoNothing so its source is left untouched unless
            // overwritten below; slots 0 and 1, the collection and the navigation path, are never
            // written back.
            var arr = new List<object>();
            arr.Add(Binding.DoNothing);
            arr.Add(Binding.DoNothing);
            arr.Add(Binding.DoNothing);
            arr.Add(Binding.DoNothing);
            arr.Add(Binding.DoNothing);

            if (value is KeyValuePair<string, ViewTypePropertyViewModel>) {
                var keyvalue = (KeyValuePair<string, ViewTypePropertyViewModel>)value;
                // A default pair, as Convert yields when nothing matches, has a null key and
                // value, so nothing is pushed back.
                if ((keyvalue.Key != null) &&
                    (keyvalue.Value != null)) {
                    arr[2] = keyvalue.Value.PropertyName;
                    arr[3] = keyvalue.Value.PropertyKind.ToString();
                    arr[4] = keyvalue.Value.PropertyTypeKind.ToString();
                }
            }

            return arr.ToArray();

        }
    }
}
