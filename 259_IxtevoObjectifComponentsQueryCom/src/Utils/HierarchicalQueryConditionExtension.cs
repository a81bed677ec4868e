/*
 * Works out which filter operators a hierarchical query condition may offer, and parses such a
 * condition from XML. AvailableFilterConditionTypes tests three cases in a fixed order: a
 * calculated property that targets a user type, then a stereotype "Name" property, then the parsed
 * property type kind. The first match wins, so a condition that fits more than one case gets only
 * the operators of the earliest one. The two predicate methods are self-contained static checks,
 * and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils
{
    /// <summary>
    /// Provides methods to interact with <see cref="HierarchicalQueryCondition"/>s.
    /// </summary>
    public static class HierarchicalQueryConditionExtension
    {
        /// <summary>
        /// Gets the available filter condition types depending on the property given by the condition.
        /// </summary>
        /// <param name="queryCondition">The query condition.</param>
        /// <returns>The supported filter condition types.</returns>
        public static List<HierarchicalQueryFilterConditionType> AvailableFilterConditionTypes(
            this HierarchicalQueryCondition queryCondition)
        {
            // A new list is built on each call. If no branch adds anything, for example when the
            // type kind string fails to parse, the caller gets an empty list rather than null.
            List<HierarchicalQueryFilterConditionType> filterConditionTypes = new List<HierarchicalQueryFilterConditionType>();
            
            // This runs first, so a calculated property aimed at a user type gets only Equals and
            // NotEquals, even when its name is "Name" or its type kind would allow more operators.
            if (IsCalculatedPropertyCurrentUserCondition(
                queryCondition.CalculatedPropertyFullTypeName,
                queryCondition.CalculatedPropertyGenericPropertyTargetTypeFullTypeName))
            {
                filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Equals);
                filterConditionTypes.Add(HierarchicalQueryFilterConditionType.NotEquals);
            }
            else if (IsStereoTypeNameProperty(queryCondition))
            {
                filterConditionTypes.Add(HierarchicalQueryFilterConditionType.IsStereoType);
                filterConditionTypes.Add(HierarchicalQueryFilterConditionType.IsInStereoTypeHierarchy);
                filterConditionTypes.Add(HierarchicalQueryFilterConditionType.IsNotStereoType);
                filterConditionTypes.Add(HierarchicalQueryFilterConditionType.IsNotInStereoTypeHierarchy);
            }
            else
            {
                // If the stored kind string does not parse, for example when it is null or an
                // unknown name, the switch is skipped and the method returns an empty list.
                if (Enum.TryParse(queryCondition.PropertyTypeKind, out PropertyTypeKind propertyType))
                {
                    switch (propertyType)
                    {
                        case PropertyTypeKind.Boolean:
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Equals);
                            
                            break;
                        
                        // These named kinds fall into the default branch together with every kind
                        // not listed elsewhere, such as Text. Each of them gets all eight
                        // operators in this order: Contains, NotContains, Equals, NotEquals, Less,
                        // LessOrEqual, Greater, GreaterOrEqual.
                        case PropertyTypeKind.Binary:
                        case PropertyTypeKind.Blob:
                        case PropertyTypeKind.Color:
                        case PropertyTypeKind.Guid:
                        case PropertyTypeKind.Picture:
                        case PropertyTypeKind.XHtml:
                        default:
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Contains);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.NotContains);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Equals);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.NotEquals);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Less);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.LessOrEqual);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Greater);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.GreaterOrEqual);
                            break;
                        
                        // Numeric, date and duration kinds get equality and ordering operators but
                        // no Contains or NotContains.
                        case PropertyTypeKind.Currency:
                        case PropertyTypeKind.DateTime:
                        case PropertyTypeKind.Double:
                        case PropertyTypeKind.Number:
                        case PropertyTypeKind.Float:
                        case PropertyTypeKind.Rating:
                        case PropertyTypeKind.Decimal:
                        case PropertyTypeKind.PercentageAsNumber:
                        case PropertyTypeKind.PercentageAsDouble:
                        case PropertyTypeKind.Duration:
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Equals);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.NotEquals);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Less);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.LessOrEqual);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Greater);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.GreaterOrEqual);
                            break;
                        
                        // An enum property offers only Equals and NotEquals, because ordering and
                        // substring tests are not added for it.
                        case PropertyTypeKind.Enum:
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.Equals);
                            filterConditionTypes.Add(HierarchicalQueryFilterConditionType.NotEquals);
                            
                            break;
                    }
                }
            }
            
            return filterConditionTypes;
        }
        
        /// <summary>
        /// Check if the given base type and full type names refer to an special entity user type.
        /// </summary>
        /// <param name="calculatedPropertyFullTypeName">Full type name of the calculated property.</param>
        /// <param name="calculatedPropertyGenericPropertyTargetTypeFullTypeName">Full type name of the target type.</param>
        public static bool IsCalculatedPropertyCurrentUserCondition(
            string calculatedPropertyFullTypeName,
            string calculatedPropertyGenericPropertyTargetTypeFullTypeName)
        {
            // The target type is checked only when a calculated property type name is present. For
            // example, a User target paired with a whitespace-only calculated name returns false.
            if (!string.IsNullOrWhiteSpace(calculatedPropertyFullTypeName))
            {
                // These are exact, case-sensitive string comparisons against three full type
                // names, so any other target type, including a null one, falls through to false.
                if (calculatedPropertyGenericPropertyTargetTypeFullTypeName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User"
                    || calculatedPropertyGenericPropertyTargetTypeFullTypeName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser"
                    || calculatedPropertyGenericPropertyTargetTypeFullTypeName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified condition refers to a stereotype name property (&lt;&lt;stereotype&gt;&gt;) of an <c>IStereoType</c>.
        /// </summary>
        /// <param name="condition">The condition.</param>
        private static bool IsStereoTypeNameProperty(HierarchicalQueryCondition condition)
        {
            // Only the exact, case-sensitive name "Name" can qualify. Any other property returns
            // false before the navigation path is walked.
            if (condition.PropertyName != "Name")
            {
                return false;
            }

            var baseType = condition.ContextEntityFullTypeName;

            // The loop follows the nested navigation paths to the last one, so the type tested is
            // the one at the end of the chain. For example, with context A, then a path to B, then
            // a path to C, baseType ends as C's type. With no path, the context entity type itself
            // is tested.
            var navigationPath = condition.ConditionNavigationPath;
            while (navigationPath != null)
            {
                baseType = navigationPath.GetEntityOrDerivedTypeFullName();

                navigationPath = navigationPath.ConditionNavigationPath;
            }

            return baseType == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
        }

        /// <summary>
        /// Tries to parse a condition from the given <see cref="System.Xml.XmlNode"/>.
        /// </summary>
        /// <param name="xmlCondition"><see cref="System.Xml.XmlNode"/> with the condition to parse.</param>
        /// <returns>The parsed condition.</returns>
        public static HierarchicalQueryCondition TryGetConditionFromXmlNode(System.Xml.XmlNode xmlCondition)
        {
            ConditionBase condition;

            // TryGetCondition can produce a ConditionBase of another subtype, which the "as" cast
            // turns into null. The caller therefore gets null both when parsing fails and when the
            // XML holds a different kind of condition.
            if (ConditionBase.TryGetCondition(xmlCondition, out condition))
            {
                return condition as HierarchicalQueryCondition;
            }

            return null;
        }
    }
}
