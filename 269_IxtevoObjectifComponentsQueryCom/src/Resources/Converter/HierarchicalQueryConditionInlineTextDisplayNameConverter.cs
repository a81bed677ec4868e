using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Xml;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    using UserInterfaceComponent.UiLocalization;
    using CoreComponent.CoreViewDatas;
    using CoreComponent.CoreViewModels.Extensions;
    using QueryViewModels;
    using RiaFramework.RiaFilter;

    /// <summary>
    /// Converter to translate a hierarchical query condition by translating all navigation properties.
    /// </summary>
    public class HierarchicalQueryConditionInlineTextDisplayNameConverter : IMultiValueConverter
    {
        public static HierarchicalQueryConditionInlineTextDisplayNameConverter Instance = new HierarchicalQueryConditionInlineTextDisplayNameConverter();

        /// <summary>
        /// Convert a hierarchical query condition into a translated navigation path
        /// and prepend the path with the selected entity/derived type name.
        /// </summary>
        /// <param name="values">values[0] is the query condition,
        /// values[1] is the hierarchical query dialog model.</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Null if the values are invalid or the conversion fails,
        /// a localized placeholder text if no property is selected,
        /// the translated navigation path otherwise.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly two values are required: the condition node and the dialog model.
            if ((values == null) || (values.Length != 2)) 
            { return null; }
            var conditionInlineTextDisplayName = string.Empty;

            try
            {
                var completeConditionNode = values[0] as XmlElement;
                var selectedHierarchicalQueryDialogModel = values[1] as HierarchicalQueryDialogModel;
                ConditionBase conditionBase;
                if ((completeConditionNode != null) 
                    && (selectedHierarchicalQueryDialogModel != null)
                    && (selectedHierarchicalQueryDialogModel.SelectedHierarchicalQuery != null)
                    && ConditionBase.TryGetCondition(completeConditionNode, out conditionBase) 
                    && (conditionBase is HierarchicalQueryCondition))
                {
                    // Starts at the query's root entity and is moved to the target type of the
                    // last navigation step, so the property is localized against the entity that
                    // actually owns it.
                    var needsQueryEntityNameOrDerivedType = 
                        selectedHierarchicalQueryDialogModel.SelectedHierarchicalQuery.EntityOrDerivedTypeFullName;

                    var queryCondition = (HierarchicalQueryCondition)conditionBase;
					if (!string.IsNullOrWhiteSpace(queryCondition.PropertyName))
                    {
                        var conditionPath = new List<LocalizationKeyInfo>();
                        conditionPath.Add(new LocalizationKeyInfo(
                            selectedHierarchicalQueryDialogModel.SelectedHierarchicalQuery.EntityOrDerivedTypeFullName, null,
                            selectedHierarchicalQueryDialogModel.SelectedHierarchicalQuery.EntityOrDerivedStereoTypeName));

                        // add navigation condition(s) if any
                        var navigationPath = queryCondition.ConditionNavigationPath;
                        // Walks the chained navigation paths from the root outward, adding one
                        // localization key per hop in order.
                        while (navigationPath != null)
                        {
                            conditionPath.Add(
                                new LocalizationKeyInfo(navigationPath.LocalizationKey, navigationPath.NavigationProperty, null));
                            needsQueryEntityNameOrDerivedType = navigationPath.GetEntityOrDerivedTypeFullName();
                            navigationPath = navigationPath.ConditionNavigationPath;
                        }

                        // add simple condition
                        var localizedConditionPath = string.Empty;
                        var localizedCondition = string.Empty;
                        // An empty type name means no alias is available; the raw property name is
                        // the starting text, which the lookups below then replace using the
                        // property name as the fallback.
                        if (string.IsNullOrWhiteSpace(needsQueryEntityNameOrDerivedType))
                        {
                            // load column/filter: no alias name available anymore
                            localizedCondition = queryCondition.PropertyName;
                        }
                        // An explicit localization key on the condition takes precedence over the
                        // derived "EntityType|Property" key.
                        if (!string.IsNullOrWhiteSpace(queryCondition.LocalizationKey))
                        {
                            localizedCondition = LocalizationExtension.GetLocalizedString(queryCondition.LocalizationKey, queryCondition.PropertyName);
                        }
                        else
                        {
                            localizedCondition = LocalizationExtension.GetLocalizedString(
                                string.Format("{0}|{1}", needsQueryEntityNameOrDerivedType, queryCondition.PropertyName),
                                queryCondition.PropertyName);
                        }

                        localizedConditionPath = LocalizationExtension.GetLocalizedNavigationPath(conditionPath, "", ".");
                        // The path and the property are joined with "."; for example, with path
                        // "Order.Customer" and property "Name" the result is
                        // "Order.Customer.Name".
                        conditionInlineTextDisplayName = string.Join(".", localizedConditionPath, localizedCondition);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure yields null, so a malformed condition makes the binding fall back
                // instead of throwing inside the UI.
                return null; // signal exception and prevent runtime exception
            }

            // Inputs that are not a usable condition, or a condition with no property, show the
            // localized "select property" prompt.
            if (string.IsNullOrWhiteSpace(conditionInlineTextDisplayName))
            {
                conditionInlineTextDisplayName =
                    LocalizationManager.Instance.LocalizeString("FilterEditorControl_Select_Property");
            }

            return conditionInlineTextDisplayName;
        }

        /// <summary>
        /// Convert back is not implemented.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
