/*
 * Evaluates a hierarchical query's filter conditions against single entities, and rewrites stored
 * where-conditions so that enum-typed conditions carry fresh value lists. For a leaf condition,
 * ObjectSatisfiesHierarchicalQueryFilterCondition gets the values to test from
 * GetFilterPropertyValues. These come either from a precomputed calculated-property cache or by
 * walking the condition's navigation path with GetFilterPropertySourceEntities and reading the
 * property on each entity reached. PropertyValueSatisfiesCondition then sends each value to a
 * type-specific comparer, most of which reduce to a sign read by CompareResultSatisfiesCondition.
 * Detail count conditions share a set of query/entity keys across nested evaluations to cut off
 * self-referencing recursion. UpdateWhereConditionEnumValues parses where text, walks combined
 * conditions recursively, refills enum values and serializes the result back to filter XML.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Enums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Newtonsoft.Json;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Type;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
    /// <summary>
    /// Provides query data for hierarchical queries.
    /// </summary>
    internal partial class HierarchicalQueryDataService
    {
        /// <summary>
        /// Compares the number of sub-elements of the source entity in this query with the integer
        /// held in Param. The key set is shared by nested evaluations, and each key is added before
        /// counting and removed in the finally block. It therefore marks only the query/entity
        /// pairs currently on the evaluation stack, not every pair visited so far.
        /// </summary>
        private bool ObjectSatisfiesDetailQueryCountConditionCondition(HierarchicalQuery hierarchicalQuery, object sourceEntity, DetailQueryCountCondition queryCondition, HashSet<string> parentQueryEntityKeysForFilter)
        {
            var sourceEntityId = EntityService.GetEntityId(Session, sourceEntity);
            // The key combines query id and entity id, e.g. query 7 and entity 42 give "7_42", so
            // the same entity can still be evaluated under a different query.
            var entityIdKey = hierarchicalQuery.Id + "_" + sourceEntityId.Id;
            if (parentQueryEntityKeysForFilter.Contains(entityIdKey))
            {
                //% This is needed because an infinite recursion because a filter condition depends on the result of its own query. This may not happen for ordinary users, but it does happen for demo data workspaces.
                //% We cannot just prevent creating these workspaces, since there may already be existing workspaces, that are not sufficiently reported.
                return true;
            }

            try
            {
                // The key is added before GetSubElementCount runs, so a nested evaluation that
                // reaches the same query and entity takes the early return true above.
                parentQueryEntityKeysForFilter.Add(entityIdKey);

                long compareCount = 0;
                // A missing or non-integer Param such as "abc" makes TryParse leave 0, so the
                // condition then compares the count against zero.
                long.TryParse(queryCondition.Param, out compareCount);

                // get the actual number
                long count = GetSubElementCount(hierarchicalQuery, sourceEntity, false, parentQueryEntityKeysForFilter);

                // calculate result
                switch (queryCondition.Operator)
                {
                    case "=":
                        {
                            return (count == compareCount);
                        }

                    case "!=":
                        {
                            return (count != compareCount);
                        }


                    case ">":
                        {
                            return (count > compareCount);
                        }
                    case "<":
                        {
                            return (count < compareCount);
                        }
                    case ">=":
                        {
                            return (count >= compareCount);
                        }
                    case "<=":
                        {
                            return (count <= compareCount);
                        }
                    // An empty or unrecognised operator falls back to equality.
                    default:
                        return (count == compareCount);
                }
            }
            finally
            {
                // Removing the key in finally means it does not linger after any return or
                // exception, where it would wrongly short-circuit later evaluations of the same
                // entity under this query.
                parentQueryEntityKeysForFilter.Remove(entityIdKey);
            }
        }

        /// <summary>
        /// Evaluates one leaf condition for one entity. It collects the values the condition refers
        /// to and looks up the calculated property registered for this condition, if any. Both are
        /// then passed to PropertyValueSatisfiesCondition.
        /// </summary>
        private bool ObjectSatisfiesHierarchicalQueryFilterCondition(HierarchicalQuery hierarchicalQuery, object sourceEntity, HierarchicalQueryCondition queryCondition, Dictionary<string, Dictionary<object, List<FilterPropertyValue>>> calculatedPropertyValues, Dictionary<HierarchicalQueryCondition, ICalculatedQueryProperty> calculatedPropertiesByCondition)
        {
            var filterPropertyValues = GetFilterPropertyValues(hierarchicalQuery, sourceEntity, queryCondition, calculatedPropertyValues);
            // With no entry for the condition, calculatedQueryProperty stays null and the
            // comparison takes the ordinary type-based path.
            calculatedPropertiesByCondition.TryGetValue(queryCondition, out ICalculatedQueryProperty calculatedQueryProperty);

            return PropertyValueSatisfiesCondition(filterPropertyValues, queryCondition, calculatedQueryProperty);
        }

        /// <summary>
        /// Decides whether a list of values satisfies the condition. For NotEquals every value must
        /// match; for all other kinds one matching value is enough. E.g. if the navigation path
        /// reaches values "A" and "B" and the condition is NotEquals "A", then "A" fails and the
        /// result is false. With Equals "A", the first value already makes the result true.
        /// </summary>
        private bool PropertyValueSatisfiesCondition(List<FilterPropertyValue> filterPropertyValues, HierarchicalQueryCondition queryCondition, ICalculatedQueryProperty calculatedProperty)
        {
            // Unparseable ConditionKind or PropertyTypeKind strings reject the entity rather than
            // throwing.
            if (!Enum.TryParse<HierarchicalQueryFilterConditionType>(queryCondition.ConditionKind, out HierarchicalQueryFilterConditionType conditionType))
            {
                return false;
            }

            if (!Enum.TryParse<PropertyTypeKind>(queryCondition.PropertyTypeKind, out PropertyTypeKind propertyTypeKind))
            {
                return false;
            }

            // With no values, a single null value is evaluated instead. This happens for an
            // unknown property kind, a missing cache entry, an empty path or failed reads. It lets
            // conditions such as equals-empty or NotEquals X still match entities that lack a
            // value.
            if (filterPropertyValues == null || !filterPropertyValues.Any())
            {
                filterPropertyValues = new List<FilterPropertyValue>();
                filterPropertyValues.Add(new FilterPropertyValue() { PropertyValue = null, SourceEntity = null });
            }

            // Only NotEquals uses all-match; NotContains and the stereotype negations use
            // any-match like the other kinds.
            bool haveToMatchAll = conditionType == HierarchicalQueryFilterConditionType.NotEquals;

            bool valueSatisfiesQueryCondition = false;

            foreach (var filterPropertyValue in filterPropertyValues)
            {
                var sourceEntity = filterPropertyValue.SourceEntity;
                var propertyValue = filterPropertyValue.PropertyValue;

                bool filterPropertyValueSatisfiesQueryCondition = false;
                // Calculated properties for which IsDatabaseUserFilterProperty holds are compared
                // against the current database user whatever their type kind, ahead of the
                // stereotype and type dispatch.
                if (calculatedProperty != null && IsDatabaseUserFilterProperty(calculatedProperty))
                {
                    //Filter for current user property
                    filterPropertyValueSatisfiesQueryCondition = CompareCurrentDatabaseUserCalculatedProperty(propertyValue, queryCondition, conditionType);
                }
                else if (conditionType == HierarchicalQueryFilterConditionType.IsStereoType ||
                    conditionType == HierarchicalQueryFilterConditionType.IsNotStereoType ||
                    conditionType == HierarchicalQueryFilterConditionType.IsInStereoTypeHierarchy ||
                    conditionType == HierarchicalQueryFilterConditionType.IsNotInStereoTypeHierarchy)
                {
                    filterPropertyValueSatisfiesQueryCondition = CompareStereoType(sourceEntity, propertyValue, queryCondition, conditionType);
                }
                else
                {
                    // The property type kind picks the comparison; the kinds listed for strings
                    // and any kind not listed at all are compared as strings.
                    switch (propertyTypeKind)
                    {
                        case PropertyTypeKind.Boolean:
                            {
                                filterPropertyValueSatisfiesQueryCondition = CompareBoolProperty(propertyValue, queryCondition, conditionType);
                                break;
                            }
                        case PropertyTypeKind.Double:
                        case PropertyTypeKind.Number:
                        case PropertyTypeKind.NumberWithUnit:
                        case PropertyTypeKind.FormulaNumeric:
                        case PropertyTypeKind.IntegerResultType:
                        case PropertyTypeKind.PercentageAsNumber:
                        case PropertyTypeKind.Currency:
                            {
                                filterPropertyValueSatisfiesQueryCondition = CompareNumericProperty(propertyValue, queryCondition, conditionType);
                                break;
                            }
                        case PropertyTypeKind.DateTime:
                        case PropertyTypeKind.Duration:
                            {
                                filterPropertyValueSatisfiesQueryCondition = CompareDateTimeProperty(propertyValue, queryCondition, conditionType);
                                break;
                            }
                        case PropertyTypeKind.Enum:
                            {
                                filterPropertyValueSatisfiesQueryCondition = CompareEnumProperty(propertyValue, queryCondition, conditionType);
                                break;
                            }
                        case PropertyTypeKind.XHtml:
                        case PropertyTypeKind.Text:
                        case PropertyTypeKind.TextType:
                        case PropertyTypeKind.Link:
                        case PropertyTypeKind.FileLinkType:
                        default:
                            {
                                filterPropertyValueSatisfiesQueryCondition = CompareStringProperty(propertyValue, queryCondition, conditionType);
                                break;
                            }
                    }
                }

                // In all-match mode the loop stops at the first failing value and returns false;
                // if every value passes, the last assignment leaves true.
                if (haveToMatchAll)
                {
                    if (!filterPropertyValueSatisfiesQueryCondition)
                    {
                        valueSatisfiesQueryCondition = false;
                        break;
                    }
                    else
                    {
                        valueSatisfiesQueryCondition = true;
                        continue;
                    }
                }
                else
                {
                    // In any-match mode the first matching value ends the loop; if none match, the
                    // initial false is returned.
                    if (filterPropertyValueSatisfiesQueryCondition)
                    {
                        valueSatisfiesQueryCondition = true;
                        break;
                    }
                }
            }
            return valueSatisfiesQueryCondition;
        }

        /// <summary>
        /// Treats the property value as a comma-separated list of user ids and checks whether the
        /// session's current database user id is among them. Without a database user, false is
        /// returned for every condition kind, negated kinds included.
        /// </summary>
        private bool CompareCurrentDatabaseUserCalculatedProperty(object propertyValue, HierarchicalQueryCondition queryCondition, HierarchicalQueryFilterConditionType conditionType)
        {
            DatabaseUser databaseUser = Session.GetDatabaseUserOrDefault();
            if (databaseUser == null)
            {
                return false;
            }

            // RemoveEmptyEntries drops blank items, e.g. "3,,7," yields "3" and "7". Items are not
            // trimmed, so " 7" would not match id 7.
            string[] logins = (propertyValue != null ? propertyValue.ToString() : string.Empty).Split(new[] { ','}, StringSplitOptions.RemoveEmptyEntries);
            bool containsCurrentUser = logins.Contains(databaseUser.Id.ToString());

            // Every kind other than Equals, not only NotEquals, means "does not contain the
            // current user".
            if (conditionType != HierarchicalQueryFilterConditionType.Equals) 
            {
                return !containsCurrentUser;
            }
            else 
            {
                return containsCurrentUser;
            }
        }

        /// <summary>
        /// Param holds '|'-separated stereotype shortcuts, and matching any one of them is enough.
        /// The hierarchy kinds ask the source entity whether it is that stereotype or a
        /// sub-stereotype of it. The plain kinds compare the property value string with each
        /// shortcut exactly.
        /// </summary>
        private bool CompareStereoType(object filterSourceEntity, object propertyValue, HierarchicalQueryCondition queryCondition, HierarchicalQueryFilterConditionType conditionType)
        {
            var stereotypeShortcuts = (queryCondition.Param ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            bool isContainerType = conditionType == HierarchicalQueryFilterConditionType.IsInStereoTypeHierarchy || conditionType == HierarchicalQueryFilterConditionType.IsNotInStereoTypeHierarchy;
            bool isTypeOfContainer = false;
            string propertyValueString = propertyValue == null ? string.Empty : propertyValue.ToString();
            foreach (var stereotypeShortcut in stereotypeShortcuts)
            {
                if (isContainerType)
                {
                    // An entity that does not implement IStereoType never matches in hierarchy
                    // mode, so IsNotInStereoTypeHierarchy holds for it.
                    if (filterSourceEntity is IStereoType stereoType)
                    {
                        isTypeOfContainer = stereoType.IsStereotypeOrSubStereotypeOf(stereotypeShortcut);
                    }                    
                }
                else
                {
                    // Ordinal, case-sensitive comparison; a null value becomes an empty string,
                    // which cannot equal a shortcut since empty entries were removed.
                    isTypeOfContainer = string.Equals(propertyValueString, stereotypeShortcut);
                }

                if (isTypeOfContainer)
                {
                    // container type should match at least one stereotype, alike ac type.
                    break;
                }
            }

            // The positive kinds return the match directly; the expression below inverts it for
            // the two negated kinds and yields false for any other kind.
            if (conditionType == HierarchicalQueryFilterConditionType.IsStereoType || conditionType == HierarchicalQueryFilterConditionType.IsInStereoTypeHierarchy)
            {
                return isTypeOfContainer;
            }

            // bool is result of Is-Condition inverted
            return ((conditionType == HierarchicalQueryFilterConditionType.IsNotStereoType || conditionType == HierarchicalQueryFilterConditionType.IsNotInStereoTypeHierarchy) && !isTypeOfContainer);
        }

        private bool CompareBoolProperty(object propertyValue, HierarchicalQueryCondition queryCondition, HierarchicalQueryFilterConditionType conditionType)
        {
            // A null value counts as false, so "equals false" also matches entities without a
            // value; Convert.ToBoolean treats non-zero numbers as true.
            bool propertyBooleanValue = propertyValue == null ? false : Convert.ToBoolean(propertyValue);

            bool filterBooleanValue = false;
            // bool.TryParse accepts "true"/"false" in any letter case; a missing or other Param
            // such as "yes" leaves the filter value false.
            bool.TryParse(queryCondition.Param, out filterBooleanValue);

            // bool.CompareTo orders false before true, so Greater with a filter of false matches
            // only true values.
            return CompareResultSatisfiesCondition(propertyBooleanValue.CompareTo(filterBooleanValue), conditionType);
        }

        /// <summary>
        /// Empty strings become null on both sides, so an empty value and a missing value are
        /// treated alike.
        /// </summary>
        private bool CompareStringProperty(object propertyValue, HierarchicalQueryCondition queryCondition, HierarchicalQueryFilterConditionType conditionType)
        {
            string propertyValueString = Convert.ToString(propertyValue);
            string filterValueString = queryCondition.Param;

            if (string.IsNullOrEmpty(propertyValueString))
            {
                propertyValueString = null;
            }

            if (string.IsNullOrEmpty(filterValueString))
            {
                filterValueString = null;
            }

            if (conditionType == HierarchicalQueryFilterConditionType.Contains || conditionType == HierarchicalQueryFilterConditionType.NotContains)
            {
                bool contains = false;

                // Two empty sides count as contained. Contains with an empty Param therefore
                // matches only empty values, and NotContains with an empty Param matches only
                // non-empty ones.
                if (propertyValueString == null && filterValueString == null)
                {
                    contains = true;
                }
                else if (propertyValueString == null || filterValueString == null)
                {
                    contains = false;
                }
                else
                {
                    // Case-insensitive substring search, e.g. "Main Pump" contains "pump".
                    contains = (propertyValueString.IndexOf(filterValueString, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }
                return conditionType == HierarchicalQueryFilterConditionType.Contains ? contains : !contains;
            }

            // String.Compare ranks null before any non-null string, so Less with filter "B"
            // matches empty values as well as values like "Alpha".
            return CompareResultSatisfiesCondition(String.Compare(propertyValueString, filterValueString, StringComparison.InvariantCultureIgnoreCase), conditionType);
        }

        /// <summary>
        /// Maps the sign of a CompareTo-style result to the condition kind. Contains and
        /// NotContains reduce to equality and inequality here. Any other kind, such as a stereotype
        /// kind, falls back to equality.
        /// </summary>
        private bool CompareResultSatisfiesCondition(int compareResult, HierarchicalQueryFilterConditionType conditionType)
        {
            switch (conditionType)
            {
                case HierarchicalQueryFilterConditionType.Equals:
                case HierarchicalQueryFilterConditionType.Contains:
                    return compareResult == 0;
                case HierarchicalQueryFilterConditionType.NotEquals:
                case HierarchicalQueryFilterConditionType.NotContains:
                    return compareResult != 0;
                case HierarchicalQueryFilterConditionType.Less:
                    return compareResult < 0;
                case HierarchicalQueryFilterConditionType.LessOrEqual:
                    return compareResult <= 0;
                case HierarchicalQueryFilterConditionType.Greater:
                    return compareResult > 0;
                case HierarchicalQueryFilterConditionType.GreaterOrEqual:
                    return compareResult >= 0;
                default:
                    return compareResult == 0;
            }
        }

        /// <summary>
        /// Enum members are turned into their names before the string comparison, so an enum value
        /// High matches Param "high" case-insensitively. Non-enum values pass through unchanged and
        /// are stringified in CompareStringProperty.
        /// </summary>
        private bool CompareEnumProperty(object propertyValue, HierarchicalQueryCondition queryCondition, HierarchicalQueryFilterConditionType conditionType)
        {
            var propertyValueString = propertyValue;
            if (propertyValue != null && propertyValue.GetType().IsEnum)
            {
                propertyValueString = Convert.ToString(propertyValue);
            }
            return CompareStringProperty(propertyValueString, queryCondition, conditionType);
        }

        private bool CompareDateTimeProperty(object propertyValue, HierarchicalQueryCondition queryCondition, HierarchicalQueryFilterConditionType conditionType)
        {
            // Both sides are cut to the date part, so the time of day is ignored: a value at 17:30
            // equals a filter for midnight of the same day. Any value that is not a DateTime, e.g.
            // a TimeSpan, is treated as missing.
            DateTime? propertyDate = propertyValue is DateTime ? ((DateTime)propertyValue).Date : null;
            // Throws when Param does not parse as a date expression; a NoDate restriction yields
            // null.
            DateTime? filterDate = GetFilterDateTimeValue(ref queryCondition);

            if (filterDate != null)
            {
                filterDate = ((DateTime)filterDate).Date;
            }
            // With a filter date, a missing value compares as -1, below any date, so Less,
            // LessOrEqual and NotEquals match entities without a date. Without a filter date,
            // Equals matches entities that have no date and every other kind matches entities that
            // have one.
            return filterDate != null ? CompareResultSatisfiesCondition(propertyDate != null ? propertyDate.Value.CompareTo(filterDate) : -1, conditionType) : conditionType == HierarchicalQueryFilterConditionType.Equals ? propertyDate == null : propertyDate != null;
        }

        /// <summary>
        /// Compares both sides as nullable doubles. A missing value sorts below any number, an
        /// unparseable Param sorts below any present value, and two missing sides are equal. E.g.
        /// Param "abc" with value 5 gives compareResult 1, so Greater holds and Equals fails.
        /// </summary>
        private bool CompareNumericProperty(object propertyValue, HierarchicalQueryCondition queryCondition, HierarchicalQueryFilterConditionType conditionType)
        {
            var propertyValueDouble = propertyValue != null ? Convert.ToDouble(propertyValue) : (double?)null;
            double? filterValueDouble = null;
            double outValue;
            // This double.TryParse overload uses the current culture, so the decimal separator
            // expected in Param follows the thread's culture.
            if (double.TryParse(queryCondition.Param, out outValue))
            {
                //Filter value parsed successfully
                filterValueDouble = outValue;
            }

            int compareResult = 0;
            if (propertyValueDouble == null && filterValueDouble == null)
            {
                compareResult = 0;
            }
            else if (propertyValueDouble == null)
            {
                compareResult = -1;
            }
            else if (filterValueDouble == null)
            {
                compareResult = 1;
            }
            else
            {
                compareResult = propertyValueDouble.Value.CompareTo(filterValueDouble);
            }

            return CompareResultSatisfiesCondition(compareResult, conditionType);
        }

        /// <summary>
        /// Returns the values a leaf condition tests for one entity, or null when none can be
        /// determined. Calculated properties come from a cache keyed first by the calculated
        /// property's full type name, then by entity. Other properties are read from each entity
        /// the navigation path reaches.
        /// </summary>
        private List<FilterPropertyValue> GetFilterPropertyValues(HierarchicalQuery hierarchicalQuery, object sourceEntity, HierarchicalQueryCondition queryCondition, Dictionary<string, Dictionary<object, List<FilterPropertyValue>>> calculatedPropertyValues)
        {
            if (!Enum.TryParse<QueryPropertyKind>(queryCondition.PropertyKind, out QueryPropertyKind queryPropertyKind))
            {
                return null;
            }

            if (queryPropertyKind == QueryPropertyKind.CALCULATED_PROPERTY)
            {
                // If either key is absent there is no value, and the caller then evaluates a
                // single null value.
                if (calculatedPropertyValues.TryGetValue(queryCondition.CalculatedPropertyFullTypeName, out var calculatedValuesByEntity) &&
                    calculatedValuesByEntity.TryGetValue(sourceEntity, out var calculatedFilterPropertyValues))
                {
                    return calculatedFilterPropertyValues;
                }
                return null;
            }
            else
            {
                if (!Enum.TryParse<PropertyTypeKind>(queryCondition.PropertyTypeKind, out PropertyTypeKind filterPropertyTypeKind))
                {
                    return null;
                }

                // Without a navigation path the list holds just sourceEntity itself.
                var filterSourceEntities = GetFilterPropertySourceEntities(sourceEntity, queryCondition.ConditionNavigationPath);
                if (filterSourceEntities == null || !filterSourceEntities.Any())
                {
                    return null;
                }

                List<FilterPropertyValue> filterPropertyValues = new List<FilterPropertyValue>();
                foreach (var filterSourceEntity in filterSourceEntities)
                {
                    QueryPropertyOptions queryPropertyOptions = new QueryPropertyOptions(queryPropertyKind, true, ShowRTFAsPlainText);
                    var filterPropertyValue = GetPropertyValue(filterSourceEntity, queryCondition.PropertyName, queryPropertyOptions, filterPropertyTypeKind, LargeTextFormat.Undefined, out bool success);
                    // Entities whose property cannot be read are skipped rather than adding null.
                    // If every read fails, the list is empty and the caller substitutes one null
                    // value.
                    if (success)
                    {
                        // Number-with-unit values are converted first, so the numeric comparison
                        // sees the converted value rather than the raw stored one.
                        if (filterPropertyTypeKind == PropertyTypeKind.NumberWithUnit)
                        {
                            filterPropertyValue = GetConvertedNumberWithUnitPropertyValue(hierarchicalQuery, filterPropertyValue, filterSourceEntity, queryCondition);
                        }
                        filterPropertyValues.Add(new FilterPropertyValue { SourceEntity = filterSourceEntity, PropertyValue = filterPropertyValue });
                    }
                }
                return filterPropertyValues;
            }
        }

        /// <summary>
        /// Finds the property metadata using the element's own context when the source entity is an
        /// element, otherwise the query's element context. When that metadata names a related unit
        /// type, the value is converted through GetPropertyValueWithUnit; otherwise it is returned
        /// unchanged.
        /// </summary>
        private object GetConvertedNumberWithUnitPropertyValue(HierarchicalQuery hierarchicalQuery, object propertyValue, object filterSourceEntity, HierarchicalQueryCondition queryCondition)
        {
            object convertedPropertyValue = propertyValue;
            var elementContext = HierarchicalQueryElementContext;
            var element = filterSourceEntity.CastToIElement();
            if (element != null)
            {
                elementContext = element.GetElementContext();
            }

            var entityPropertyInfo = this.GetEntityPropertyInfoForFilterProperty(elementContext, hierarchicalQuery, queryCondition);
            if (entityPropertyInfo?.RelatedUnitType != null)
            {
                convertedPropertyValue = GetPropertyValueWithUnit(elementContext, propertyValue, entityPropertyInfo.RelatedUnitType, false);
            }

            return convertedPropertyValue;
        }

        /// <summary>
        /// Follows a linked chain of navigation steps starting at entity. Each step reads the
        /// navigation property on every entity of the current level and collects the distinct
        /// results as the next level. Returns the last level reached, or an empty list as soon as a
        /// step reaches nothing.
        /// </summary>
        private List<object> GetFilterPropertySourceEntities(object entity, HierarchicalQueryConditionNavigationPath navigationPath)
        {
            var elementInfoList = new List<object>();

            //Rootelement of navigation path
            elementInfoList.Add(entity);

            while (navigationPath != null)
            {
                // The property key comes from the navigation property together with the optional
                // source artifact property name.
                var propertyName = GetArtifactAwarePropertyKey(navigationPath.NavigationProperty, navigationPath.SourceArtifactPropertyName);

                Type derivedEntityOrWrapperType = null;
                if (!string.IsNullOrWhiteSpace(navigationPath.DerivedEntityOrWrapperTypeFullName))
                {
                    // If the type name is not known, derivedEntityOrWrapperType stays null and
                    // this step does not filter by type.
                    EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(navigationPath.DerivedEntityOrWrapperTypeFullName, out derivedEntityOrWrapperType);
                }

                var iterationItems = new List<object>();
                QueryPropertyOptions queryPropertyOptions = new QueryPropertyOptions(false, false, false);
                foreach (var iterationEntity in elementInfoList)
                {
                    var itemPropertyValue = GetPropertyValue(iterationEntity, propertyName, queryPropertyOptions);

                    var resultList = itemPropertyValue as IEnumerable<object>;

                    // Collections are used as they are and a single object is wrapped in a list;
                    // null and string results add nothing to the next level.
                    if (resultList == null && itemPropertyValue != null && !(itemPropertyValue is string))
                    {
                        //If it is a enumerable, use it directly otherwise transform it to one
                        resultList = new List<object> { itemPropertyValue };
                    }

                    if (resultList != null)
                    {
                        //Check if result can be added - no duplicates and valid element
                        foreach (var resultElement in resultList)
                        {
                            // Duplicates are checked by default equality on the raw element, so an
                            // entity reached through several parents appears once.
                            if (!iterationItems.Contains(resultElement))
                            {
                                // The type check is made against the session's entity wrapper when
                                // one exists, otherwise against the unproxied entity, while the
                                // raw element is what goes into the next level.
                                var domainEntityWrapper = Session.GetEntityWrapperOrNull(resultElement);

                                object unproxiedDomainEntityWrapperOrEntity = domainEntityWrapper;
                                
                                if (unproxiedDomainEntityWrapperOrEntity == null)
                                {
                                    unproxiedDomainEntityWrapperOrEntity = EntityService.UnproxyEntity(Session, resultElement);
                                }

                                // Without a derived type every distinct element passes; otherwise
                                // IsValidElement checks it against that type and the optional
                                // stereotype name.
                                if (derivedEntityOrWrapperType == null || IsValidElement(unproxiedDomainEntityWrapperOrEntity, derivedEntityOrWrapperType, navigationPath.DerivedContextStereoTypeName))
                                {
                                    iterationItems.Add(resultElement);
                                }
                            }
                        }
                    }
                }

                elementInfoList = iterationItems;
                // Stopping here returns the empty list, so no later step runs.
                if (!elementInfoList.Any())
                {
                    break;
                }

                navigationPath = navigationPath.ConditionNavigationPath;
            }

            return elementInfoList;
        }

        /// <summary>
        /// Parses Param as a date expression and applies its shift. Throws with a message key that
        /// includes the property name when Param cannot be parsed. A NoDate restriction returns
        /// null, which the caller treats as a comparison against "no date".
        /// </summary>
        private static DateTime? GetFilterDateTimeValue(ref HierarchicalQueryCondition condition)
        {
            DateTimeObject dateTimeObject;
            if (!DateTimeExtensions.TryGetDateTimeObject(condition.Param, false, true, out dateTimeObject))
            {
                throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{condition.PropertyName}");
            }
            if (dateTimeObject.FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
            {
                return null;
            }

            DateTime? result = dateTimeObject.DateTime;
            // The shift is added in the unit given by ShiftKind, e.g. shift -7 with kind Day gives
            // seven days before the base date. Month and Year shifts are cast to int, and any
            // other kind leaves the unshifted DateTime.
            if (dateTimeObject.Shift != 0)
            {
                switch (dateTimeObject.ShiftKind)
                {
                    case DateTimeShiftKind.Day:
                        result = dateTimeObject.DateTime.AddDays(dateTimeObject.Shift);
                        break;
                    case DateTimeShiftKind.Hour:
                        result = dateTimeObject.DateTime.AddHours(dateTimeObject.Shift);
                        break;
                    case DateTimeShiftKind.Month:
                        result = dateTimeObject.DateTime.AddMonths((int)dateTimeObject.Shift);
                        break;
                    case DateTimeShiftKind.Year:
                        result = dateTimeObject.DateTime.AddYears((int)dateTimeObject.Shift);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Parses where-condition text and refreshes the enum value lists of its leaf conditions
        /// against queryContext. The result is serialized back as Filter XML, even when the input
        /// was bare condition text. Blank input, or input that yields no condition, is returned
        /// unchanged.
        /// </summary>
        internal string UpdateWhereConditionEnumValues(string whereConditions, HierarchicalQuery contextHierarchicalQuery, IElement queryContext)
        {
            string newWhereConditions = whereConditions;
            var condition = GetFilter(newWhereConditions);
            if (condition == null)
            {
                return newWhereConditions;
            }
            UpdateHierarchicalQueryConditionEnumValues(contextHierarchicalQuery, queryContext, condition);
            var filter = new Filter { Condition = condition };
            newWhereConditions = filter.ToXml();

            return newWhereConditions;
        }
        /// <summary>
        /// Recurses depth-first through combined conditions. Leaf conditions whose PropertyTypeKind
        /// is Enum, StereoTypeType or StereoTypeResultType get EnumTypeName and ConditionEnumValues
        /// rebuilt, and other leaves are left untouched.
        /// </summary>
        private void UpdateHierarchicalQueryConditionEnumValues(HierarchicalQuery hierarchicalQuery, IElement queryContext, ConditionBase queryCondition)
        {
            if (queryCondition is CombinedCondition)
            {
                foreach (ConditionBase condition in ((CombinedCondition)queryCondition).SubConditions)
                {
                    UpdateHierarchicalQueryConditionEnumValues(hierarchicalQuery, queryContext, condition);
                }
            }
            else if (queryCondition is HierarchicalQueryCondition)
            {
                var hierarchicalQueryCondition = (HierarchicalQueryCondition)queryCondition;
                if (!Enum.TryParse(hierarchicalQueryCondition.PropertyTypeKind, out PropertyTypeKind propertyTypeKind) ||
                     (propertyTypeKind != PropertyTypeKind.Enum &&
                      propertyTypeKind != PropertyTypeKind.StereoTypeType &&
                      propertyTypeKind != PropertyTypeKind.StereoTypeResultType))
                {
                    return;
                }

                string enumTypeName;
                var returnData = GetEnumValues(queryContext, hierarchicalQuery, hierarchicalQueryCondition, out enumTypeName);
                hierarchicalQueryCondition.EnumTypeName = enumTypeName;
                // The list is cleared before refilling, so old values never survive. When no
                // property metadata is found, the condition ends up with no enum values and a null
                // EnumTypeName.
                hierarchicalQueryCondition.ConditionEnumValues.Clear();
                if (returnData != null)
                {
                    foreach (var enumValue in returnData)
                    {
                        // The dictionary key becomes ValueId and the dictionary value becomes the
                        // display ValueName.
                        hierarchicalQueryCondition.ConditionEnumValues.Add(
                            new HierarchicalQueryConditionEnumValue()
                            {
                                ValueId = enumValue.Key.ToString(),
                                ValueName = enumValue.Value
                            });
                    }
                }
            }
        }
        /// <summary>
        /// Accepts either a serialized Filter, which is tried first, or bare condition text, which
        /// goes to ConditionBase.Parse; blank input yields null.
        /// </summary>
        private ConditionBase GetFilter(string whereConditions)
        {
            ConditionBase condition = null;
            if (!string.IsNullOrWhiteSpace(whereConditions))
            {
                Filter filter;
                if (Filter.TryGetFilter(whereConditions, out filter))
                {
                    condition = filter.Condition;
                }
                else
                {
                    condition = ConditionBase.Parse(whereConditions);
                }
            }
            return condition;
        }

        /// <summary>
        /// Resolves the condition's property metadata in queryContext and delegates to the overload
        /// that takes property info. Returns null, with enumTypeName left null, when no metadata is
        /// found.
        /// </summary>
        private Dictionary<string, string> GetEnumValues(IElement queryContext, HierarchicalQuery hierarchicalQuery, HierarchicalQueryCondition hierarchicalQueryCondition, out string enumTypeName)
        {
            enumTypeName = null;
            var entityPropertyInfo = this.GetEntityPropertyInfoForFilterProperty(queryContext, hierarchicalQuery, hierarchicalQueryCondition);
            if (entityPropertyInfo == null)
            {
                return null;
            }
            else
            {
                return GetEnumValues(entityPropertyInfo, out enumTypeName);
            }
        }
    }
}
