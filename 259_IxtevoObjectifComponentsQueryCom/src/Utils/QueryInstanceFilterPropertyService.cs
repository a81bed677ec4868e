using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils
{
    /// <summary>
    /// Utility class that handles filtering of query instances.
    /// </summary>
    public static class QueryInstanceFilterPropertyService
    {
        /// <summary>
        /// Gets the available properties for filtering a queryInstance.
        /// </summary>
        /// <param name="queryProperties">The query properties.</param>
        /// <returns>The available properties for filtering a queryInstance.</returns>
        public static List<QueryPropertyViewData> GetAvailableFilterPropertiesForQueryInstance(
            ViewDataCollection<QueryPropertyViewData> queryProperties)
        {
            List<QueryPropertyViewData> result = new List<QueryPropertyViewData>();

            if (queryProperties == null)
            {
                return result;
            }

            // Computed once so the loop compares against the same string name of the severity
            // type.
            string eSeverityType = PropertyTypeType.PTT_SEVERITYTYPEPROPERTY.ToString();

            foreach (QueryPropertyViewData queryProperty in queryProperties.Items)
            {
                // Derived type properties are never offered for filtering.
                if (queryProperty.PropertyKind == QueryPropertyKind.DERIVED_TYPE_PROPERTY)
                {
                    continue;
                }

                // Calculated properties are kept only for the six creation and modification
                // columns that get their own filter conditions.
                if (queryProperty.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY &&
                    !IsFilterableCalculatedColumn(queryProperty))
                {
                    continue;
                }

                // Object properties of the severity type are excluded; other object properties
                // stay.
                if (queryProperty.PropertyKind == QueryPropertyKind.USER_DEFINED_PROPERTY &&
                    queryProperty.PropertyType == eSeverityType)
                {
                    continue;
                }

                result.Add(queryProperty);
            }

            return result;
        }

        /// <summary>
        /// Gets the SQL operator that matches the given filter condition type.
        /// </summary>
        /// <param name="conditionType">The filter condition type.</param>
        /// <returns>The corresponding SQL operator.</returns>
        public static string GetSqlOperatorFromQueryFilterConditionType(QueryFilterConditionType conditionType)
        {
            // The operators produced here must stay in step with
            // GetQueryFilterConditionTypeFromSqlOperator so a condition reads back as the same
            // type.
            switch (conditionType)
            {
                case QueryFilterConditionType.Like:
                    return "LIKE";

                case QueryFilterConditionType.NotLike:
                    return "NOT LIKE";

                case QueryFilterConditionType.Equals:
                    return "=";

                case QueryFilterConditionType.NotEquals:
                    return "!=";

                case QueryFilterConditionType.Greater:
                    return ">";

                case QueryFilterConditionType.GreaterOrEqual:
                    return ">=";

                case QueryFilterConditionType.Less:
                    return "<";

                case QueryFilterConditionType.LessOrEqual:
                    return "<=";

                // Undefined and any unlisted type fall back to LIKE, matching the Like fallback
                // of the reverse mapping.
                default:
                    return "LIKE";
            }
        }

        /// <summary>
        /// Gets the <see cref="QueryFilterConditionType"/> that matches the given SQL operator.
        /// </summary>
        /// <param name="sqlOperator">The SQL operator.</param>
        /// <returns>The corresponding filter condition type.</returns>
        public static QueryFilterConditionType GetQueryFilterConditionTypeFromSqlOperator(string sqlOperator)
        {
            // A null sqlOperator throws here; case is ignored, so "like" and "LIKE" map alike.
            switch (sqlOperator.ToUpperInvariant())
            {
                case "LIKE":
                    return QueryFilterConditionType.Like;

                case "NOT LIKE":
                    return QueryFilterConditionType.NotLike;

                case "=":
                // IS and IS NOT, as used for null comparisons, read back as Equals and NotEquals,
                // so converting back yields "=" and "!=".
                case "IS":
                    return QueryFilterConditionType.Equals;

                case "!=":
                case "IS NOT":
                    return QueryFilterConditionType.NotEquals;

                case ">":
                    return QueryFilterConditionType.Greater;

                case ">=":
                    return QueryFilterConditionType.GreaterOrEqual;

                case "<":
                    return QueryFilterConditionType.Less;

                case "<=":
                    return QueryFilterConditionType.LessOrEqual;

                // Unknown operators read back as Like.
                default:
                    return QueryFilterConditionType.Like;
            }
        }

        /// <summary>
        /// Gets the available filter condition types for the specified property type kind.
        /// </summary>
        /// <param name="propertyTypeKind">Type of the property.</param>
        /// <returns>Supported filter condition types.</returns>
        public static List<QueryFilterConditionType> GetAvailableFilterConditionTypesForPropertyTypeKind(
            PropertyTypeKind propertyTypeKind)
        {
            List<QueryFilterConditionType> supportedConditions = new List<QueryFilterConditionType>();
            // Undefined always comes first, so a list for any kind holds at least one entry, for no
            // selection.
            supportedConditions.Add(QueryFilterConditionType.Undefined);

            switch (propertyTypeKind)
            {
                case PropertyTypeKind.Text:
                // Guid is treated like text here, while the hierarchical condition list gives Guid
                // ordering comparisons too.
                case PropertyTypeKind.Guid:
                    supportedConditions.Add(QueryFilterConditionType.Like);
                    supportedConditions.Add(QueryFilterConditionType.NotLike);
                    supportedConditions.Add(QueryFilterConditionType.Equals);
                    supportedConditions.Add(QueryFilterConditionType.NotEquals);
                    break;

                case PropertyTypeKind.Boolean:
                    supportedConditions.Add(QueryFilterConditionType.Equals);
                    break;

                case PropertyTypeKind.DateTime:
                // Currency is grouped with DateTime here and in the parameter conversions, so it
                // is filtered through date parameters.
                case PropertyTypeKind.Currency:
                    supportedConditions.Add(QueryFilterConditionType.Equals);
                    supportedConditions.Add(QueryFilterConditionType.NotEquals);
                    supportedConditions.Add(QueryFilterConditionType.Greater);
                    supportedConditions.Add(QueryFilterConditionType.GreaterOrEqual);
                    supportedConditions.Add(QueryFilterConditionType.Less);
                    supportedConditions.Add(QueryFilterConditionType.LessOrEqual);
                    break;

                case PropertyTypeKind.Double:
                case PropertyTypeKind.Number:
                case PropertyTypeKind.Float:
                case PropertyTypeKind.Rating:
                // Color is treated like a number here but like text in the hierarchical condition
                // list.
                case PropertyTypeKind.Color:
                case PropertyTypeKind.Decimal:
                case PropertyTypeKind.PercentageAsNumber:
                case PropertyTypeKind.PercentageAsDouble:
                case PropertyTypeKind.Duration:
                    supportedConditions.Add(QueryFilterConditionType.Equals);
                    supportedConditions.Add(QueryFilterConditionType.NotEquals);
                    supportedConditions.Add(QueryFilterConditionType.Greater);
                    supportedConditions.Add(QueryFilterConditionType.GreaterOrEqual);
                    supportedConditions.Add(QueryFilterConditionType.Less);
                    supportedConditions.Add(QueryFilterConditionType.LessOrEqual);
                    break;

                case PropertyTypeKind.Enum:
                    supportedConditions.Add(QueryFilterConditionType.Equals);
                    supportedConditions.Add(QueryFilterConditionType.NotEquals);
                    break;

                default:
                    supportedConditions.Add(QueryFilterConditionType.Like);
                    supportedConditions.Add(QueryFilterConditionType.NotLike);
                    supportedConditions.Add(QueryFilterConditionType.Equals);
                    supportedConditions.Add(QueryFilterConditionType.NotEquals);
                    supportedConditions.Add(QueryFilterConditionType.Greater);
                    supportedConditions.Add(QueryFilterConditionType.GreaterOrEqual);
                    supportedConditions.Add(QueryFilterConditionType.Less);
                    supportedConditions.Add(QueryFilterConditionType.LessOrEqual);
                    break;
            }

            return supportedConditions;
        }

        /// <summary>
        /// Gets the default filter condition type for the specified property type kind.
        /// </summary>
        /// <param name="propertyTypeKind">Type of the property.</param>
        /// <returns>The default to use.</returns>
        public static QueryFilterConditionType GetDefaultFilterConditionTypeForPropertyTypeKind(
            PropertyTypeKind propertyTypeKind)
        {
            // Only Text and Enum get a default; every other kind starts with Undefined,
            // meaning no preselected comparison.
            QueryFilterConditionType defaultFilterCondition = QueryFilterConditionType.Undefined;

            if (propertyTypeKind == PropertyTypeKind.Text)
            {
                defaultFilterCondition = QueryFilterConditionType.Like;
            }
            else if (propertyTypeKind == PropertyTypeKind.Enum)
            {
                defaultFilterCondition = QueryFilterConditionType.Equals;
            }

            return defaultFilterCondition;
        }

        /// <summary>
        /// Tries to get the filter parameter value for the specified query property value depending on its PropertyTypeKind.
        /// </summary>
        /// <param name="filterConditionType">Type of the filter condition.</param>
        /// <param name="propertyTypeKind">Type of the property.</param>
        /// <param name="queryPropertyValue">The query property value.</param>
        /// <param name="filterParameterValue">The filter parameter value.</param>
        public static bool TryGetFilterParameterValue(
            QueryFilterConditionType filterConditionType,
            PropertyTypeKind propertyTypeKind,
            object queryPropertyValue,
            out string filterParameterValue)
        {
            // DateTime and Currency go through the date formatting path and ignore the condition
            // type; all other kinds are handled as text.
            if (propertyTypeKind == PropertyTypeKind.DateTime || propertyTypeKind == PropertyTypeKind.Currency)
            {
                return TryGetDateTimeFilterParameterValue(
                    queryPropertyValue,
                    out filterParameterValue);
            }

            return TryGetStringFilterParameterValue(
                filterConditionType,
                queryPropertyValue,
                out filterParameterValue);
        }

        /// <summary>
        /// Tries to get the DateTime FilterParameter value.
        /// </summary>
        /// <param name="queryPropertyValue">The querypropertyValue.</param>
        /// <param name="filterParameterValue">The filter parameter value.</param>
        private static bool TryGetDateTimeFilterParameterValue(
            object queryPropertyValue,
            out string filterParameterValue)
        {
            DateTime? dateTimeValue = null;
            // A value that is not a boxed DateTime, including null, is treated as missing.
            if (queryPropertyValue is DateTime)
            {
                dateTimeValue = (DateTime)queryPropertyValue;
            }

            if (!dateTimeValue.HasValue)
            {
                // With no date, a NoDate restriction is written;
                // GetDateValueFromFilterParameter reads it back as null, so an empty date survives
                // a round trip.
                filterParameterValue = DateTimeExtensions.GetFormattedDate(
                    FilterDateRestrictionKind.NoDate,
                    default(DateTime),
                    0L,
                    DateTimeShiftKind.Day);
            }
            else
            {
                filterParameterValue = DateTimeExtensions.GetFormattedDate(
                    FilterDateRestrictionKind.Date,
                    dateTimeValue.Value,
                    0L,
                    DateTimeShiftKind.Day);
            }

            // Date conversion always succeeds, so a date filter is built even when no value was
            // entered.
            return true;
        }

        /// <summary>
        /// Gets a DateTime value from the given filter parameter.
        /// </summary>
        /// <param name="filterConditionType">The filter condition type.</param>
        /// <param name="filterParameterValue">The filter parameter value.</param>
        /// <returns>The DateTime value.</returns>
        private static object GetDateValueFromFilterParameter(
            QueryFilterConditionType filterConditionType,
            string filterParameterValue)
        {
            DateTimeObject value;
            // A parameter that cannot be parsed as a date yields null, the same as an empty date.
            if (!DateTimeExtensions.TryGetDateTimeObject(
                filterParameterValue,
                false,
                true,
                out value))
            {
                //invalid filter parameter
                return null;
            }

            if (value.FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
            {
                return null;
            }

            return value.DateTime;
        }

        /// <summary>
        /// Tries to get the filter parameter value for a string filter parameter.
        /// </summary>
        /// <param name="filterConditionType">Type of the filter condition.</param>
        /// <param name="queryPropertyValue">The query property value.</param>
        /// <param name="filterParameterValue">The filter parameter value.</param>
        private static bool TryGetStringFilterParameterValue(
            QueryFilterConditionType filterConditionType,
            object queryPropertyValue,
            out string filterParameterValue)
        {
            // Null becomes an empty string, which is accepted for equality comparisons but
            // rejected for Contains.
            filterParameterValue = (queryPropertyValue != null) ? queryPropertyValue.ToString() : string.Empty;

            if (filterConditionType == QueryFilterConditionType.Like ||
                filterConditionType == QueryFilterConditionType.NotLike)
            {
                // An empty or blank Contains value returns false, so no condition is built instead
                // of one that would match everything with "%%".
                if (string.IsNullOrWhiteSpace(filterParameterValue))
                {
                    return false;
                }

                // The value is wrapped in % for LIKE, leaving existing ones alone: "abc" becomes
                // "%abc%" and "%abc" also becomes "%abc%".
                if (!filterParameterValue.StartsWith("%"))
                {
                    filterParameterValue = "%" + filterParameterValue;
                }

                if (!filterParameterValue.EndsWith("%"))
                {
                    filterParameterValue = filterParameterValue + "%";
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the filter string value from the given filter parameter.
        /// </summary>
        /// <param name="filterConditionType">The filter condition type.</param>
        /// <param name="filterParameterValue">The filter parameter value.</param>
        /// <returns>The filter string value.</returns>
        private static string GetStringValueFromFilterParameter(
            QueryFilterConditionType filterConditionType,
            string filterParameterValue)
        {
            if (string.IsNullOrWhiteSpace(filterParameterValue))
            {
                return string.Empty;
            }

            string filterValue = filterParameterValue;

            // The length checks keep a single "%" as it is instead of reducing it to an empty
            // string.
            if (filterValue.StartsWith("%") && filterValue.Length > 1)
            {
                filterValue = filterValue.Substring(1);
            }

            // Stripping is not an exact inverse: "%abc%" and "abc" both read back as "abc", and a
            // value that ended in % by itself loses it.
            if (filterValue.EndsWith("%") && filterValue.Length > 1)
            {
                filterValue = filterValue.Substring(0, filterValue.Length - 1);
            }

            return filterValue;
        }

        /// <summary>
        /// Determines whether the specific queryProperty is a filterable calculated column.
        /// </summary>
        /// <param name="queryProperty">The queryProperty.</param>
        public static bool IsFilterableCalculatedColumn(QueryPropertyViewData queryProperty)
        {
            // This list must match the names handled in GetFilterConditionForCalculatedProperty; a
            // name listed here but not there yields no condition.
            return queryProperty.PropertyName == "CreationDate" ||
                   queryProperty.PropertyName == "CreatingUser" ||
                   queryProperty.PropertyName == "CreatingUserLogin" ||
                   queryProperty.PropertyName == "ModificationDate" ||
                   queryProperty.PropertyName == "ModifyingUser" ||
                   queryProperty.PropertyName == "ModifyingUserLogin";
        }

        /// <summary>
        /// Gets the filter condition for the calculated property if a condition type for it is defined.
        /// </summary>
        /// <param name="propertyNavigationPath">Name of the property navigation path.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="filterConditionType">Type of the filter condition.</param>
        /// <param name="propertyTypeKind">Type of the property.</param>
        /// <param name="queryPropertyValue">The query property value.</param>
        /// <returns>The hierarchical query condition or null, if not needed.</returns>
        public static ConditionBase GetFilterConditionForCalculatedProperty(
            string propertyNavigationPath,
            string propertyName,
            QueryFilterConditionType filterConditionType,
            PropertyTypeKind propertyTypeKind,
            object queryPropertyValue)
        {
            if (propertyName == "CreationDate" ||
                propertyName == "ModificationDate")
            {
                string filterParameterValue;

                // A null result here means an empty Contains value, and the calling code then adds
                // no condition for this column.
                if (!TryGetFilterParameterValue(
                    filterConditionType,
                    propertyTypeKind,
                    queryPropertyValue,
                    out filterParameterValue))
                {
                    return null;
                }

                EditingDateQueryCondition editingDateCondition = new EditingDateQueryCondition();
                // Every condition built here is ANDed to the previous one.
                editingDateCondition.CombinationOperatorToPreviousCondition = Operator.AND;
                editingDateCondition.NavigationPath = propertyNavigationPath;
                editingDateCondition.PropertyName = propertyName;
                // CreationDate maps to the create kind and anything else here to the edit kind;
                // GetEditingDatePropertyNameByEditingKind reverses this.
                editingDateCondition.EditingKind =
                    propertyName == "CreationDate"
                    ? "EditingKind_Create"
                    : "EditingKind_Edit";
                editingDateCondition.Param = filterParameterValue;
                editingDateCondition.SqlOperator = GetSqlOperatorFromQueryFilterConditionType(filterConditionType);

                return editingDateCondition;
            }

            if (propertyName == "CreatingUser" ||
                propertyName == "CreatingUserLogin" ||
                propertyName == "ModifyingUser" ||
                propertyName == "ModifyingUserLogin")
            {
                string filterParameterValue;

                if (!TryGetFilterParameterValue(
                    filterConditionType,
                    propertyTypeKind,
                    queryPropertyValue,
                    out filterParameterValue))
                {
                    return null;
                }

                EditingUserQueryCondition editingUserCondition = new EditingUserQueryCondition();
                editingUserCondition.CombinationOperatorToPreviousCondition = Operator.AND;
                editingUserCondition.NavigationPath = propertyNavigationPath;
                editingUserCondition.PropertyName = propertyName;
                editingUserCondition.EditingKind =
                    (propertyName == "CreatingUser" ||
                    propertyName == "CreatingUserLogin")
                    ? "EditingKind_Create"
                    : "EditingKind_Edit";
                // The plain user names filter on the full name and the Login variants on the
                // login; GetEditingUserPropertyName reverses this pair.
                editingUserCondition.EditingUserProperty =
                    (propertyName == "CreatingUser" ||
                    propertyName == "ModifyingUser")
                    ? "FullName"
                    : "Login";
                editingUserCondition.Param = filterParameterValue;
                editingUserCondition.SqlOperator = GetSqlOperatorFromQueryFilterConditionType(filterConditionType);

                return editingUserCondition;
            }

            // Any other property name returns null, meaning no special condition is needed.
            return null;
        }

        /// <summary>
        /// Gets the query propertyName for a editing aware date property by its editingKind.
        /// </summary>
        /// <param name="editingKind">The editingKind.</param>
        public static string GetEditingDatePropertyNameByEditingKind(string editingKind)
        {
            if (editingKind == "EditingKind_Create")
            {
                return "CreationDate";
            }

            // Any kind other than the create kind, including null, maps to ModificationDate.
            return "ModificationDate";
        }

        /// <summary>
        /// Gets the query propertyName for a editing aware user property by its editingKind.
        /// </summary>
        /// <param name="editingKind">The editingKind.</param>
        /// <param name="editingUserProperty">The editingUserProperty.</param>
        public static string GetEditingUserPropertyName(
            string editingKind,
            string editingUserProperty)
        {
            if (editingKind == "EditingKind_Create")
            {
                if (editingUserProperty == "Login")
                {
                    return "CreatingUserLogin";
                }

                return "CreatingUser";
            }
            else
            {
                // Any kind other than the create kind, including null, is treated as an edit.
                if (editingUserProperty == "Login")
                {
                    return "ModifyingUserLogin";
                }

                return "ModifyingUser";
            }
        }

        /// <summary>
        /// Gets a typed value from the given string filter parameter value considering the given query filter condition type and PropertyType type kind.
        /// </summary>
        /// <param name="filterConditionType">The filter condition type.</param>
        /// <param name="propertyTypeKind">The PropertyType type kind.</param>
        /// <param name="filterParameterValue">The string filter parameter value.</param>
        public static object GetValueFromFilterParameter(
            QueryFilterConditionType filterConditionType,
            PropertyTypeKind propertyTypeKind,
            string filterParameterValue)
        {
            // Dates read back as a DateTime or null, every other kind as a string with its
            // wildcards removed.
            if (propertyTypeKind == PropertyTypeKind.DateTime ||
                propertyTypeKind == PropertyTypeKind.Currency)
            {
                return GetDateValueFromFilterParameter(filterConditionType, filterParameterValue);
            }

            return GetStringValueFromFilterParameter(filterConditionType, filterParameterValue);
        }
    }
}
