/*
 * Style and template selectors, plus a sort helper, for grid cells and column filters.
 * XamGridCellStyleSelectorBase resolves a cell style in two stages: a chain of resource lookups
 * yields a style key string, and that key is then resolved to a Style. Each stage has its own
 * cache, keyed by the container's DataContext type, so each combination is resolved only once per
 * selector instance. The Display and Editor subclasses differ only in the DisplayType segment of
 * the resource keys. The column selector uses only the navigation path and falls back to the
 * grid's CellStyle. SortComparerConnector dispatches comparison on its type argument. The template
 * selectors pick fixed resource keys, and FilterValueTemplateSelector chooses one from the
 * column's property type kind.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Grids;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors {
    public abstract class XamGridCellStyleSelectorBase : StyleSelector {
        protected abstract string DisplayType { get; }
        /// <summary>
        /// Maps "dataContextType|rowType|path" to a style key string. A null key is stored as well,
        /// so a failed lookup chain is not repeated.
        /// </summary>
        protected readonly ConcurrentDictionary<string, string> CachedStylesAsString =
            new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Maps "dataContextType|styleKey" to the resolved Style, which may also be null.
        /// </summary>
        protected readonly ConcurrentDictionary<string, Style> CachedStyles = new ConcurrentDictionary<string, Style>();

        public override Style SelectStyle(object item, DependencyObject container) {
            Cell cell = item as Cell;
            if (cell == null) {
                return null;
            }

            Style style = null;
            string key = string.Empty;
            try {
                Type dataType = ((FrameworkElement)container).DataContext.GetType();
                string navPropPath = string.Empty;
                // "[Order.Customer]" gives the path "Order.Customer", and "Amount[2]" gives
                // "Amount". The length check keeps Substring from failing on a lone "[".
                if (cell.Column.Key.StartsWith("[") && cell.Column.Key.Length >= 2) {
                    navPropPath = cell.Column.Key.Substring(1, cell.Column.Key.Length - 2);
                }
                else {
                    navPropPath = cell.Column.Key.Split('[')[0];
                }

                object materialData = cell.Row.Data;
                if (materialData != null) {
                    Type materialType = materialData.GetType();
                    string cacheKeyAsString = $"{dataType.FullName}|{materialType.FullName}|{navPropPath}";
                    // Lookup order: name with row type, then type with row type, then name alone,
                    // then type alone, and finally an application-level type key. The first
                    // non-empty key wins.
                    if (!CachedStylesAsString.TryGetValue(cacheKeyAsString, out key)) {
                        // -> StyleByName
                        string resourceKey = $"StyleByName|{DisplayType}|{materialType.FullName}|{navPropPath}";
                        key = ((FrameworkElement)container).TryFindResource(resourceKey) as string;

                        if (string.IsNullOrEmpty(key)) {
                            // The full column key is used here, not navPropPath. A bracketed key
                            // cannot name a CLR property, so propType stays null and only the
                            // name-based lookups run.
                            var prop = materialType.GetProperty(cell.Column.Key);
                            var propType = prop == null ? null : prop.PropertyType;

                            // A nullable type such as int? is reduced to int, so type-based keys
                            // use "Int32" rather than "Nullable`1".
                            if (propType != null && propType.IsGenericType &&
                                propType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                                propType = Nullable.GetUnderlyingType(propType);
                            }

                            // Every enum type collapses to System.Enum, so one "Enum" resource
                            // serves all enum columns.
                            if (propType != null && propType.BaseType != null &&
                                propType.BaseType == typeof(Enum)) {
                                propType = typeof(Enum);
                            }

                            if (string.IsNullOrEmpty(key) && propType != null) {
                                // --> StyleByType
                                resourceKey = $"StyleByType|{DisplayType}|{materialType.FullName}|{propType.Name}";
                                key = ((FrameworkElement)container).TryFindResource(resourceKey) as string;
                            }

                            if (string.IsNullOrEmpty(key)) {
                                resourceKey = $"StyleByName|{DisplayType}|{navPropPath}";
                                key = ((FrameworkElement)container).TryFindResource(resourceKey) as string;
                            }

                            if (string.IsNullOrEmpty(key) && propType != null) {
                                resourceKey = $"StyleByType|{DisplayType}|{propType.Name}";
                                key = ((FrameworkElement)container).TryFindResource(resourceKey) as string;
                            }

                            // This last step searches Application resources directly and uses its
                            // own "XamGridCellStyleByType" prefix.
                            if (string.IsNullOrEmpty(key) && propType != null) {
                                resourceKey = $"XamGridCellStyleByType|{DisplayType}|{propType.Name}";
                                key = Application.Current.TryFindResource(resourceKey) as string;
                            }
                        }

                        CachedStylesAsString.TryAdd(cacheKeyAsString, key);
                    }
                }

                if (!string.IsNullOrEmpty(key)) {
                    string cacheKey = $"{dataType.FullName}|{key}";
                    if (!CachedStyles.TryGetValue(cacheKey, out style)) {
                        // The key is resolved from the container's resources first and from the
                        // application resources second.
                        style = ((FrameworkElement)container).TryFindResource(key) as Style ??
                                Application.Current.TryFindResource(key) as Style;
                        CachedStyles.TryAdd(cacheKey, style);
                    }
                }
            }
            catch (Exception) {
            }

            return style;
        }
    }

    public class XamGridColumnCellStyleSelector : XamGridCellStyleSelectorBase {
        private static readonly XamGridColumnCellStyleSelector _instance = new XamGridColumnCellStyleSelector();
        public static XamGridColumnCellStyleSelector Instance = _instance;

        protected override string DisplayType => "Display";

        /// <summary>
        /// Column-level variant: only a path-based name lookup is tried, and when it finds nothing
        /// a fallback style is always supplied.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container) {
            Style style = null;
            GridColumnViewModel col = item as GridColumnViewModel;
            // The DataContext type is read before the null check on col, so it is also available
            // for the fallback cache key below.
            Type dataType = ((FrameworkElement)container).DataContext.GetType();
            if (col != null) {
                try {
                    string key = string.Empty;
                    // A key such as "Amount[2]" gives "Amount", while a key starting with "["
                    // gives an empty path.
                    string navPropPath = col.Key.Split('[')[0];

                    string cacheKeyAsString = $"{dataType.FullName}|{navPropPath}";
                    if (!CachedStylesAsString.TryGetValue(cacheKeyAsString, out key)) {
                        // -> StyleByName
                        string resourceKey = $"StyleByName|{DisplayType}|{navPropPath}";
                        key = ((FrameworkElement)container).TryFindResource(resourceKey) as string;

                        CachedStylesAsString.TryAdd(cacheKeyAsString, key);
                    }

                    if (!string.IsNullOrEmpty(key)) {
                        string cacheKey = $"{dataType.FullName}|{key}";
                        if (!CachedStyles.TryGetValue(cacheKey, out style)) {
                            style = ((FrameworkElement)container).TryFindResource(key) as Style ??
                                    Application.Current.TryFindResource(key) as Style;
                            CachedStyles.TryAdd(cacheKey, style);
                        }
                    }
                }
                catch (Exception) {
                }
            }

            // The fallback is the grid's own CellStyle, or else a "CellControlStyle" resource,
            // cached per DataContext type. If both are missing, a new empty CellControl style is
            // returned, so this method never returns null.
            if (style == null) {
                string cacheKey = $"{dataType.FullName}|CellControlStyle";
                if (!CachedStyles.TryGetValue(cacheKey, out style)) {
                    style = ((XamGrid)container).CellStyle ??
                            ((FrameworkElement)container).TryFindResource("CellControlStyle") as Style;
                    CachedStyles.TryAdd(cacheKey, style);
                }

                return style ?? new Style(typeof(CellControl));
            }

            return style;
        }
    }

    public class XamGridDisplayCellStyleSelector : XamGridCellStyleSelectorBase {
        private static readonly XamGridDisplayCellStyleSelector _instance = new XamGridDisplayCellStyleSelector();
        public static XamGridDisplayCellStyleSelector Instance => _instance;

        protected override string DisplayType => "Display";
    }

    public class XamGridEditorCellStyleSelector : XamGridCellStyleSelectorBase {
        private static readonly XamGridEditorCellStyleSelector _instance = new XamGridEditorCellStyleSelector();
        public static XamGridEditorCellStyleSelector Instance => _instance;

        protected override string DisplayType => "Editor";
    }

    /// <summary>
    /// Comparison is chosen by TColumnType. Strings, EntityId and object use NaturalSortComparer.
    /// Long and bool values are parsed from their ToString text and count as equal when either
    /// fails to parse. Every other type compares as equal. ViewModel and PropertyName are not read
    /// by Compare.
    /// </summary>
    public class SortComparerConnector<TColumnType> {
        public GridColumnViewModel ViewModel { get; set; }
        public string PropertyName { get; set; }

        public int Compare(TColumnType x, TColumnType y) {
            Type type = typeof(TColumnType);

            if (type == typeof(string)) {
                return new NaturalSortComparer().Compare(x, y);
            }
            else if (type == typeof(long)) {
                long xLong, yLong;
                if (long.TryParse(x.ToString(), out xLong) && long.TryParse(y.ToString(), out yLong)) {
                    return xLong.CompareTo(yLong);
                }

                return 0;
            }
            else if (type == typeof(bool)) {
                bool xBool, yBool;
                if (bool.TryParse(x.ToString(), out xBool) && bool.TryParse(y.ToString(), out yBool)) {
                    return xBool.CompareTo(yBool);
                }

                return 0;
            }
            else if (type == typeof(EntityId)) {
                return new NaturalSortComparer().Compare(x, y);
            }
            else if (type == typeof(object)) {
                return new NaturalSortComparer().Compare(x, y);
            }

            return 0;
        }
    }

    public class XamGridGroupByDataTemplateSelector : DataTemplateSelector {
        /// <summary>
        /// Every item gets the same "GroupByItemTemplate" resource, looked up from the container.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            string resourceKey = "GroupByItemTemplate";
            return (DataTemplate)((FrameworkElement)container).TryFindResource(resourceKey);
        }
    }

    public class FilterValueTemplateSelector : DataTemplateSelector {
        public static FilterValueTemplateSelector Instance = new FilterValueTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            GridColumnFilterViewModel model = item as GridColumnFilterViewModel;

            if (model == null) {
                return null;
            }

            string resourceKey;
            // Date and DateTime map to the date template, numeric kinds to the numeric template,
            // and Boolean and Enum to the enum template. SuccorsOrFollowers, FreeTextList and any
            // other kind fall through to the string template.
            switch (model.GridColumn.TreeQueryPropertyTypeKind) {
                case TreeQueryPropertyTypeKind.Date:
                case TreeQueryPropertyTypeKind.DateTime:
                    resourceKey = "DateFilterTemplate";
                    break;
                case TreeQueryPropertyTypeKind.Double:
                case TreeQueryPropertyTypeKind.Decimal:
                case TreeQueryPropertyTypeKind.Integer:
                    resourceKey = "NumericFilterTemplate";
                    break;
                case TreeQueryPropertyTypeKind.Boolean:
                case TreeQueryPropertyTypeKind.Enum:
                    resourceKey = "EnumFilterTemplate";
                    break;
                case TreeQueryPropertyTypeKind.SuccorsOrFollowers:
                case TreeQueryPropertyTypeKind.FreeTextList:
                default:
                    resourceKey = "StringFilterTemplate";
                    break;
            }

            return (DataTemplate)((FrameworkElement)container).TryFindResource(resourceKey);
        }
    }
}
