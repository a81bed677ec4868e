/*
 * Turns a form dialog's query properties into at most one filter. CreateQueryCondition builds a
 * condition for each plain and each enum query property whose filter condition type is defined. It
 * nests them under one AND-combined group and wraps that group in a single Filter. Enum properties
 * use either their single selected value or every checked available value. CreateCondition
 * resolves the navigation path and property name. It then either delegates calculated properties
 * or builds a QueryCondition whose parameter and SQL operator come from
 * QueryInstanceFilterPropertyService.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Helper;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;

/// <summary>
/// Builds filter conditions from query properties
/// </summary>
internal static class QueryInstanceConditionBuilder
{
    internal static IEnumerable<Filter> CreateQueryCondition(FormDialogModel formDialogModel)
    {
        var baseCondition = new CombinedCondition
        {
            CombinationOperatorToPreviousCondition = Operator.AND
        };

        // The context element name is the base path that every property key is resolved against.
        var baseQueryNavigationPath = formDialogModel.QueryInstanceContextElementName;
        foreach (var queryProperty in formDialogModel.Data.Properties)
        {
            var queryCondition = CreateConditionForQueryProperty(baseQueryNavigationPath, queryProperty);
            if (queryCondition is not null)
            {
                baseCondition.AddSubCondition(queryCondition);
            }
        }

        foreach (var queryEnumProperty in formDialogModel.Data.EnumProperties)
        {
            var queryCondition = CreateConditionForQueryEnumProperty(baseQueryNavigationPath, queryEnumProperty);
            if (queryCondition is not null)
            {
                baseCondition.AddSubCondition(queryCondition);
            }
        }

        // When no property produced a condition, the result is an empty sequence rather than a
        // filter holding an empty group.
        if (!baseCondition.SubConditions.Any())
        {
            return Enumerable.Empty<Filter>();
        }

        return new[] { new Filter { Condition = baseCondition } };
    }

    private static ConditionBase CreateConditionForQueryProperty(string baseNavigationPath, QueryPropertyViewModel queryProperty)
    {
        if (queryProperty.FilterConditionType == QueryFilterConditionType.Undefined)
        {
            return null;
        }

        return CreateCondition(baseNavigationPath, queryProperty, queryProperty.PropertyTypeKind, queryProperty.FilterConditionType, queryProperty.Value);
    }

    private static ConditionBase CreateConditionForQueryEnumProperty(string baseNavigationPath, QueryEnumPropertyViewModel queryEnumProperty)
    {
        if (queryEnumProperty.FilterConditionType == QueryFilterConditionType.Undefined)
        {
            return null;
        }

        // Enum typing applies only when the property source is Unknown. Every other source passes
        // PropertyTypeKind.Unknown.
        var propertyTypeKind = queryEnumProperty.PropertySource == FormsCommon.Enums.QueryPropertySourceKind.Unknown
                       ? PropertyTypeKind.Enum
                       : PropertyTypeKind.Unknown;

        // A single selected value takes priority over the list of checked values. A dummy
        // selection means no filter for this property.
        if (queryEnumProperty.SelectedValue is not null)
        {
            if (QueryPropertySpecialValues.IsDummySelection(queryEnumProperty.SelectedValue.Key))
            {
                return null;
            }

            return CreateCondition(baseNavigationPath, queryEnumProperty, propertyTypeKind, queryEnumProperty.FilterConditionType, queryEnumProperty.SelectedValue.Value);
        }

        // Without a single selection, each checked available value becomes a sub-condition inside
        // its own nested group.
        var combinedCondition = new CombinedCondition
        {
            CombinationOperatorToPreviousCondition = Operator.AND
        };
        foreach (var item in queryEnumProperty.AvailableValues.Where(v => v.IsSelected))
        {
            var subCondition = CreateCondition(baseNavigationPath, queryEnumProperty, propertyTypeKind, queryEnumProperty.FilterConditionType, item.Value);
            if (subCondition is not null)
            {
                // NotEqualTo values are joined with And and the others with Or. Example: values A
                // and B with NotEqualTo give "≠A And ≠B".
                subCondition.CombinationOperatorToPreviousCondition =
                    queryEnumProperty.FilterConditionType == QueryFilterConditionType.NotEquals
                        ? Operator.AND
                        : Operator.OR;

                combinedCondition.AddSubCondition(subCondition);
            }
        }

        // No checked values, or none that produced a condition, gives no condition for this
        // property.
        if (!combinedCondition.SubConditions.Any())
        {
            return null;
        }

        return combinedCondition;
    }

    private static ConditionBase CreateCondition(string baseQueryNavigationPath, IQueryProperty queryProperty, PropertyTypeKind propertyTypeKind, QueryFilterConditionType filterConditionType, object queryPropertyValue)
    {
        // Splits the property key and its filter navigation path, relative to the base path, into
        // the navigation path and property name that the condition targets.
        QueryInstanceConditionHelper.GetConditionNavigationPathAndPropertyName(queryProperty.Key, queryProperty.FilterPropertyNavigationPath, baseQueryNavigationPath, out string navigationPath, out string propertyName);

        // Calculated properties get their whole condition from the filter property service instead
        // of a QueryCondition built here.
        if (queryProperty.PropertySource == FormsCommon.Enums.QueryPropertySourceKind.Calculated)
        {
            var calcPropCondition = QueryInstanceFilterPropertyService.GetFilterConditionForCalculatedProperty(navigationPath, propertyName, filterConditionType, propertyTypeKind, queryPropertyValue);
            return calcPropCondition;
        }

        // If no parameter string can be derived from the value for this condition type and type
        // kind, the property is left out of the filter.
        if (!QueryInstanceFilterPropertyService.TryGetFilterParameterValue(filterConditionType, propertyTypeKind, queryPropertyValue, out string param))
        {
            return null;
        }

        // Each leaf defaults to AND, and the enum multi-value path overwrites this afterwards with
        // AND or OR.
        return new QueryCondition
        {
            CombinationOperatorToPreviousCondition = Operator.AND,
            NavigationPath = navigationPath,
            PropertyName = propertyName,
            Param = param,
            PropertyKind = QueryEnumConverter.GetPropertyKindFromPropertySourceKind(queryProperty.PropertySource).ToString(),
            PropertyTypeKind = propertyTypeKind.ToString(),
            SqlOperator = QueryInstanceFilterPropertyService.GetSqlOperatorFromQueryFilterConditionType(filterConditionType)
        };
    }
}
