using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
    /// <summary>
    /// Service to query data for a <see cref="HierarchicalQuery"/> and to create an obbject which contains the selected columns.
    /// </summary>
    internal partial class HierarchicalQueryDataService
    {
        #region Methods

        private IStereoType GetElementStereoType(object sourceEntity)
        {
            // All resolvers are allowed, so StereoType can come from any resolver. Any value that is not an IStereoType, including the empty string
            // returned when the property is unresolved, yields null.
            var queryPropertyOptions = new QueryPropertyOptions(checkOnlyUserDefinedProperties: false, getNameForUserDefinedEnumPropertyValue: false, selectPlainTextForRtfProperties: false);
            object stereoTypeObject = GetPropertyValue(sourceEntity, "StereoType", queryPropertyOptions);

            if (stereoTypeObject != null)
            {
                if (stereoTypeObject is IStereoType stereoType)
                {
                    return stereoType;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns all joins used by the specified property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns> All joins used by the specified property. </returns>
        private List<HierarchicalQueryJoin> GetPropertyJoins(HierarchicalQueryProperty property)
        {
            // The chain is walked from the property's own join up to the root. Inserting at the
            // front leaves the list ordered from the root join down to the property's join, and
            // leaves it empty when the property has no join.
            var joins = new List<HierarchicalQueryJoin>();
            HierarchicalQueryJoin queryJoin = property.QueryJoin;

            while (queryJoin != null)
            {
                joins.Insert(0, queryJoin);
                queryJoin = queryJoin.ParentQueryJoin;
            }

            return joins;
        }

        /// <summary>
        /// Gets an identifier for the specified <paramref name="property"/>.
        /// </summary>
        /// <param name="property">The property to get the key for.</param>
        /// <param name="propertyTypeKind">Kind of the property type.</param>
        /// <param name="entityPropertyInfo">The related entity property information.</param>
        /// <param name="calculatedQueryProperty">The related calculated query property.</param>
        /// <param name="isContextSpecificUserDefinedProperty">If the property is a context specific user defined property.</param>
        private string GetPropertyKey(
            HierarchicalQueryProperty property,
            PropertyTypeKind propertyTypeKind,
            EntityPropertyInfo entityPropertyInfo,
            ICalculatedQueryProperty calculatedQueryProperty,
            bool isContextSpecificUserDefinedProperty)
        {
            // The key consists of the property display name and its property type kind to ensure to generate valid SQL column names.
            // This method ensures that the id part is valid SQL column name fragment.
            string displayName = property.DisplayName;

            // A blank display name falls back to the property name, so that the key is not built
            // from an empty part.
            if (string.IsNullOrWhiteSpace(displayName))
            {
                displayName = property.PropertyName;
            }

            displayName = GetNameHashKey(displayName);

            // We use 5 as PropertyTypeKind for all CalculatedQueryPropertyValueType for the unique column key building
            // since at the first parse we do not know the type of the calculated property.
            // This leads to a few DB queries with the same calculated property but is much easier.
            // If the PropertyTypeKind would be calculated for the CalculatedQueryPropertyValueType an instance of the
            // calculated query property would be neccessary and would be very heavy to create it for all calculated columns
            // when it is the same for all query entities.
            PropertyTypeKind propertyKindType = propertyTypeKind;
            QueryPropertyKind queryPropertyKind = QueryPropertyKind.BUILD_IN_PROPERTY;

            // Context-specific user defined properties always key as String, because the same
            // property can hold different cell content and enum values arrive as strings. None of
            // the suffixes below are added for them.
            if (isContextSpecificUserDefinedProperty)
            {
                // All strings should be handled as strings because of different cell content, but same user defined
                // properties and also for enums because are values are converted to strings. 
                propertyKindType = PropertyTypeKind.Text;
            }
            else if (propertyTypeKind == PropertyTypeKind.CalculatedQueryPropertyValueType ||
                Convert.ToInt32(propertyTypeKind) == Convert.ToInt32(PropertyTypeKind.CalculatedQueryPropertyReferencedEntityValueType))
            {
                propertyKindType = PropertyTypeKind.CalculatedQueryPropertyReferencedEntityValueType;
                queryPropertyKind = QueryPropertyKind.BUILD_IN_PROPERTY;
            }
            else if (propertyKindType == PropertyTypeKind.Guid)
            {
                propertyKindType = PropertyTypeKind.Text;
            }
            else if (propertyKindType == PropertyTypeKind.EnumString)
            {
                propertyKindType = PropertyTypeKind.ValueType;
            }

            // For example, display name "Ab" gives the hashed name "4162", so the key starts with
            // "4162_", followed by the numeric query property kind and the numeric type kind.
            string keyString = string.Format("{0}_{1}_{2}", displayName, (long)queryPropertyKind, (long)propertyKindType);

            if (!isContextSpecificUserDefinedProperty)
            {
                if (Convert.ToInt32(propertyTypeKind) == Convert.ToInt32(PropertyTypeKind.CalculatedQueryPropertyValueType) ||
                    Convert.ToInt32(propertyTypeKind) == Convert.ToInt32(PropertyTypeKind.CalculatedQueryPropertyReferencedEntityValueType))
                {
                    // Calculated columns get "_utc" or just "_", so UTC and local calculated
                    // columns with the same name get different keys.
                    keyString += ("_" + (IsUtcColumn(entityPropertyInfo, calculatedQueryProperty) ? "utc" : ""));
                }
                else if (entityPropertyInfo != null)
                {
                    if (propertyTypeKind == PropertyTypeKind.Enum)
                    {
                        if (entityPropertyInfo.IsUserDefinedProperty && entityPropertyInfo.UserDefinedPropertyType != null)
                        {
                            // Enum keys carry the user defined type id or the context property
                            // type name, so that enums with the same display name but different
                            // value sets stay in separate columns.
                            keyString += ("_" + entityPropertyInfo.UserDefinedPropertyType.Id);
                        }
                        else if (entityPropertyInfo.ContextPropertyInfo != null && entityPropertyInfo.ContextPropertyInfo.PropertyType != null)
                        {
                            keyString += ("_" + entityPropertyInfo.ContextPropertyInfo.PropertyType.Name);
                        }
                    }
                    else if (propertyTypeKind == PropertyTypeKind.Text && entityPropertyInfo.IsLargeText && entityPropertyInfo.ContextPropertyInfo != null)
                    {
                        keyString += ("_" + this.GetLargeTextFormat(entityPropertyInfo.ContextPropertyInfo));
                    }
                    else if (propertyTypeKind == PropertyTypeKind.Text && entityPropertyInfo.IsUserDefinedProperty)
                    {
                        // Plain text user defined strings get no suffix. Other formats append the
                        // format name, which keeps RTF and plain columns apart.
                        if (entityPropertyInfo.UserDefinedPropertyType != null && entityPropertyInfo.UserDefinedPropertyType.LargeTextFormat != LargeTextFormat.PlainText)
                        {
                            keyString += ("_" + entityPropertyInfo.UserDefinedPropertyType.LargeTextFormat);
                        }
                    }
                    else if (propertyTypeKind == PropertyTypeKind.NumberWithUnit)
                    {
                        if (entityPropertyInfo.RelatedUnitType != null)
                        {
                            keyString += ("_" + entityPropertyInfo.RelatedUnitType.Name);
                        }
                    }
                }
            }

            // Character 160 is a non-breaking space. It, normal spaces and dots are all replaced
            // with "_", because the key is used as a database column name.
            keyString = keyString.Replace(Convert.ToChar(160).ToString(CultureInfo.InvariantCulture), "_"); // non breakable space, causes database errors
            keyString = keyString.Replace(" ", "_").Replace(".", "_");
            return keyString;
        }

        /// <summary>
        /// PlainText is the default for anything that is not a String large text or a user defined
        /// String with a known type.
        /// </summary>
        private LargeTextFormat GetLargeTextFormat(EntityPropertyInfo entityPropertyInfo, PropertyTypeKind propertyTypeKind)
        {
            if (entityPropertyInfo == null)
            {
                return LargeTextFormat.PlainText;
            }

            if (propertyTypeKind == PropertyTypeKind.Text && entityPropertyInfo.IsLargeText)
            {
                if (entityPropertyInfo.ContextPropertyInfo != null)
                {
                    return GetLargeTextFormat(entityPropertyInfo.ContextPropertyInfo);
                }
            }

            if (propertyTypeKind == PropertyTypeKind.Text && entityPropertyInfo.IsUserDefinedProperty)
            {
                if (entityPropertyInfo.UserDefinedPropertyType != null)
                {
                    return entityPropertyInfo.UserDefinedPropertyType.LargeTextFormat;
                }
            }

            return LargeTextFormat.PlainText;
        }

        /// <summary>
        /// Encodes the name as the uppercase hex of its UTF-8 bytes, so any characters become a
        /// valid column fragment. For example, "Ab" becomes "4162". A null or blank name is
        /// returned unchanged.
        /// </summary>
        private string GetNameHashKey(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return name;
            }

            return BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes(name)).Replace("-", "");
        }

        /// <summary>
        /// The calculated property decides when present. Otherwise the entity property decides, and
        /// a missing entity property means not UTC.
        /// </summary>
        private bool IsUtcColumn(EntityPropertyInfo entityPropertyInfo, ICalculatedQueryProperty calculatedQueryProperty)
        {
            if (calculatedQueryProperty != null)
            {
                return calculatedQueryProperty.IsUtcTime;
            }

            return entityPropertyInfo != null && entityPropertyInfo.IsUtc;
        }

        /// <summary>
        /// Only wrappers of abstract diagrams, domain dependencies and domain elements are
        /// accepted. Anything else, including a type without the wrapper attribute, throws with a
        /// message token that names the context type.
        /// </summary>
        private Type GetEntityWrapperInstanceType(Type contextType)
        {
            DomainEntityWrapperAttribute domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
            string fullName = domainEntityWrapperAttribute?.EntityType?.FullName;

            if (fullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram" &&
                fullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency" &&
                fullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement")
            {
                throw new Exception($"_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{contextType.FullName}");
            }

            return domainEntityWrapperAttribute.EntityType;
        }

        private object GetPropertyValue(object element, string propertyName, QueryPropertyOptions queryPropertyOptions)
        {
            return GetPropertyValue(element, propertyName, queryPropertyOptions, out _);
        }

        private object GetPropertyValue(object element, string propertyName, QueryPropertyOptions queryPropertyOptions, out bool isResolved)
        {
            return GetPropertyValue(element, propertyName, queryPropertyOptions, null, null, out isResolved);
        }

        /// <summary>
        /// Gets the String, Guid, Id or ValueType property value of specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="propertyName">
        /// Name of the property. Property navigation is supported. The name can contain "." as
        /// separator.
        /// </param>
        /// <param name="queryPropertyOptions">The query property options.</param>
        /// <param name="expectedPropertyTypeKind">Expected kind of the property type.</param>
        /// <param name="expectedLargeTextFormat">The expected large text format.</param>
        /// <param name="isResolved">True when the property was resolved, otherwise false.</param>
        /// <returns>
        /// The String, Guid, Id or ValueType property value of specified element.
        /// </returns>
        private object GetPropertyValue(
            object element,
            string propertyName,
            QueryPropertyOptions queryPropertyOptions,
            PropertyTypeKind? expectedPropertyTypeKind,
            LargeTextFormat? expectedLargeTextFormat,
            out bool isResolved)
        {
            bool isLargeTextFormatProperty = IsValidLargeTextFormatProperty(expectedPropertyTypeKind, expectedLargeTextFormat, LargeTextFormat.RTF);
            expectedPropertyTypeKind = null;
            expectedLargeTextFormat = null;

            isResolved = false;

            // An empty path is never resolved. It yields string.Empty with isResolved false.
            if (string.IsNullOrEmpty(propertyName))
            {
                return string.Empty;
            }

            object propertyValue = element;
            var propertyParts = propertyName.Split('.');

            for (int propertyPartIndex = 0; propertyPartIndex < propertyParts.Length; propertyPartIndex++)
            {
                string propertyPartName = propertyParts[propertyPartIndex];
                IPropertyResolver availablePropertyResolver;

                if (queryPropertyOptions.CheckOnlyUserDefinedProperties)
                {
                    // Only the user defined property resolver is tried in this mode, and it
                    // receives the expected type kind, so that built-in properties with the same
                    // name are not matched.
                    availablePropertyResolver = AvailablePropertyResolvers
                        .OfType<UserDefinedPropertyResolver>()
                        .FirstOrDefault(pr => pr.CanResolveProperty(propertyValue, propertyPartName, expectedPropertyTypeKind));
                }
                else
                {
                    availablePropertyResolver = AvailablePropertyResolvers
                    .FirstOrDefault(pr => pr.CanResolveProperty(propertyValue, propertyPartName));
                }

                // No resolver for a segment ends the walk and returns string.Empty with isResolved
                // left false. Callers can tell this apart from a resolved null or a resolved empty
                // value only through isResolved.
                if (availablePropertyResolver == null)
                {
                    return string.Empty;
                }

                var userDefinedPropertyResolver = availablePropertyResolver as UserDefinedPropertyResolver;

                if (userDefinedPropertyResolver != null)
                {
                    // The resolver instances are shared by every lookup, so the enum-as-id flag is
                    // switched off only for this single call. It is then restored, so that later
                    // lookups still get ids.
                    if (queryPropertyOptions.GetNameForUserDefinedEnumPropertyValue)
                    {
                        bool getIdForEnumValues = userDefinedPropertyResolver.GetIdForEnumValues;
                        userDefinedPropertyResolver.GetIdForEnumValues = false;
                        propertyValue = userDefinedPropertyResolver.GetPropertyValue(propertyValue, propertyPartName, expectedPropertyTypeKind);
                        userDefinedPropertyResolver.GetIdForEnumValues = getIdForEnumValues;
                    }
                    else
                    {
                        propertyValue = userDefinedPropertyResolver.GetPropertyValue(propertyValue, propertyPartName, expectedPropertyTypeKind, ShowRTFAsPlainText);
                    }
                }
                else
                {
                    // With ShowRTFAsPlainText set and an RTF large-text property expected, the
                    // resolver is asked for the sibling property whose name ends in "AsPlainText".
                    // For example, "Description" is read as "DescriptionAsPlainText".
                    propertyValue = availablePropertyResolver.GetPropertyValue(propertyValue, ShowRTFAsPlainText && isLargeTextFormatProperty ? propertyPartName + "AsPlainText" : propertyPartName);
                }
            }

            if (expectedPropertyTypeKind.HasValue && expectedLargeTextFormat.HasValue)
            {
                if (expectedPropertyTypeKind == PropertyTypeKind.Text && expectedLargeTextFormat != LargeTextFormat.RTF)
                {
                    if (propertyValue is string value
                        && !string.IsNullOrWhiteSpace(value)
                        && value.StartsWith(@"{\rtf1"))
                    {
                        propertyValue = RtfConverter.ConvertToText(value);
                    }
                }
            }

            // isResolved is true whenever every segment found a resolver, even if the final value
            // is null.
            isResolved = true;
            return propertyValue;
        }

        /// <summary>
        /// Sets the propertyValue for the given element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="propertyName">The name of the property which should be set.</param>
        /// <param name="propertyValueToSet">The propertyValue.</param>
        private object SetPropertyValue(object element, string propertyName, object propertyValueToSet)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return string.Empty;
            }

            object propertyValue = element;
            var propertyParts = propertyName.Split('.');
            int propertyPartIndex = 0;

            for (int propertyIndex = 0; propertyIndex < propertyParts.Length; propertyIndex++)
            {
                string propertyPartName = propertyParts[propertyIndex];
                propertyPartIndex++;
                IPropertyResolver availablePropertyResolver = AvailablePropertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(propertyValue, propertyPartName));

                if (availablePropertyResolver == null)
                {
                    return string.Empty;
                }

                // propertyPartIndex is one-based, so equality with the part count marks the last
                // segment.
                if (propertyPartIndex == propertyParts.Count())
                {
                    availablePropertyResolver.SetPropertyValue(propertyValue, propertyPartName, propertyValueToSet);
                }
                else
                {
                    propertyValue = availablePropertyResolver.GetPropertyValue(propertyValue, propertyPartName);
                }
            }

            return propertyValue;
        }

        /// <summary>
        /// Gets the available property resolvers.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <returns>The available property resolvers.</returns>
        private static IPropertyResolver[] GetAvailablePropertyResolvers(RiaSession session)
        {
            return new IPropertyResolver[]
            {
                new ClassPropertyResolver(),
                new WrapperInstanceClassPropertyResolver(),
                new WrapperExtensionsPropertyResolver(session),
                new UserDefinedPropertyResolver(session)
                {
                    GetIdForEnumValues = true,
                    ResolveAllStereoTypeProperties = false
                },
                new ArtifactPropertyResolver(session)
            };
        }

        /// <summary>
        /// Gets the artifact specific property key.
        /// </summary>
        /// <param name="navigationPath">The navigation path.</param>
        /// <param name="sourceArtifactPropertyName">Name of the source artifact property.</param>
        /// <returns>The artifact specific property key.</returns>
        public string GetArtifactAwarePropertyKey(string navigationPath, string sourceArtifactPropertyName)
        {
            string result = navigationPath;

            if (!string.IsNullOrEmpty(sourceArtifactPropertyName))
            {
                string navigationPathRemainder = navigationPath.Replace(sourceArtifactPropertyName, string.Empty);
                result = string.Format("{0}{1}{2}", sourceArtifactPropertyName, '|', navigationPathRemainder);
            }

            return result;
        }

        /// <summary>
        /// Filters the result objects according to the filter condition.
        /// </summary>
        /// <param name="hierarchicalQuery">The hierarchical query.</param>
        /// <param name="resultObjects">The result objects.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="parentQueryEntityKeysForFilter">The parent query entity keys.</param>
        private List<object> FilterResultObjects(HierarchicalQuery hierarchicalQuery, List<object> resultObjects, ConditionBase condition, HashSet<string> parentQueryEntityKeysForFilter)
        {
            // Null or empty input yields a new empty list, never the input instance.
            if (resultObjects == null || resultObjects.Count == 0)
            {
                return new List<object>();
            }

            var calculatedPropertyConditions = new List<HierarchicalQueryCondition>();
            AddCalculatedPropertyConditions(calculatedPropertyConditions, condition);

            // Query values of CalculatedQueryPropertys.
            Dictionary<string, Dictionary<object, List<FilterPropertyValue>>> calculatedPropertyValues = new Dictionary<string, Dictionary<object, List<FilterPropertyValue>>>();
            Dictionary<HierarchicalQueryCondition, ICalculatedQueryProperty> calculatedPropertiesByCondition = new Dictionary<HierarchicalQueryCondition, ICalculatedQueryProperty>();

            // The calculated values are loaded once for all result objects before any object is
            // tested, so that the per-object check reads only from memory.
            if (calculatedPropertyConditions.Any())
            {
                calculatedPropertyValues = QueryCalculatedPropertyValues(
                    resultObjects,
                    hierarchicalQuery,
                    calculatedPropertyConditions,
                    out calculatedPropertiesByCondition);
            }

            var result = new List<object>();

            foreach (object resultObject in resultObjects)
            {
                if (this.ObjectSatisfiesFilterCondition(
                    hierarchicalQuery,
                    resultObject,
                    condition,
                    calculatedPropertyValues,
                    calculatedPropertiesByCondition,
                    parentQueryEntityKeysForFilter))
                {
                    result.Add(resultObject);
                }
            }

            return result;
        }

        /// <summary>
        /// Queries the values of all calculated properties.
        /// </summary>
        /// <param name="resultObjects">The result objects.</param>
        /// <param name="hierarchicalQuery">The query.</param>
        /// <param name="calculatedPropertyConditions">The calculated property conditions.</param>
        /// <param name="calculatedPropertiesByCondition">The calculated properties by condition.</param>
        /// <exception cref="Exception">CalculatedProperty ... could not be found for filter condition</exception>
        private Dictionary<string, Dictionary<object, List<FilterPropertyValue>>> QueryCalculatedPropertyValues(List<object> resultObjects, HierarchicalQuery hierarchicalQuery, List<HierarchicalQueryCondition> calculatedPropertyConditions, out Dictionary<HierarchicalQueryCondition, ICalculatedQueryProperty> calculatedPropertiesByCondition)
        {
            var result = new Dictionary<string, Dictionary<object, List<FilterPropertyValue>>>();
            calculatedPropertiesByCondition = new Dictionary<HierarchicalQueryCondition, ICalculatedQueryProperty>();
            // These hashtables are passed by ref to every calculated property, so they are filled
            // by one condition and then reused or extended by the next.
            Hashtable additionalHashtable = null;
            Hashtable hashtableByWolwiDatabaseUserId = null;
            Hashtable hashtableByEntityId = null;

            foreach (HierarchicalQueryCondition condition in calculatedPropertyConditions)
            {
                GetContextEntityInfoForFilterProperty(hierarchicalQuery, condition, out string contextEntityName, out string contextEntityFullName);
                ICalculatedQueryProperty calculatedProperty = EntityPropertyInfoUtil.GetCalculatedColumnProperty(contextEntityName, condition.CalculatedPropertyFullTypeName);

                if (calculatedProperty == null)
                {
                    throw new Exception($"CalculatedProperty {condition.CalculatedPropertyFullTypeName} could not be found for filter condition");
                }

                // Dictionary.Add throws if the same condition instance appears twice. The Add into
                // result throws if two conditions use the same calculated property type name.
                calculatedPropertiesByCondition.Add(condition, calculatedProperty);
                bool isDatabaseUserFilterProperty = IsDatabaseUserFilterProperty(calculatedProperty);

                // Load the property values by calculatedProperty and wolwiDatabaseUser
                var databaseUserIdsByResultObjectKeys = new Dictionary<object, List<string>>();

                foreach (object resultObject in resultObjects)
                {
                    // Use the filter collection. Property not only from the instance must be used also multiple depth and from collections in conditions.
                    List<object> sourceEntitiesForFilterProperty = GetFilterPropertySourceEntities(resultObject, condition.ConditionNavigationPath);

                    // Result objects that have no source entity on the navigation path get no
                    // entry. Later lookups for them must handle a missing key.
                    if (sourceEntitiesForFilterProperty != null && sourceEntitiesForFilterProperty.Any())
                    {
                        databaseUserIdsByResultObjectKeys.Add(
                            resultObject,
                            sourceEntitiesForFilterProperty
                                .Select(entity => Session.GetEntityId(entity).Id)
                                .ToList());
                    }
                }

                // Ids are de-duplicated so that each entity is sent to the calculated property
                // only once, even when several result objects share it.
                var databaseUserIdsToQuery = databaseUserIdsByResultObjectKeys.Values
                    .SelectMany(list => list)
                    .Distinct()
                    .ToList();

                // Only get the required properties
                calculatedProperty.GetPropertyValuesByKey(Session.GetNHibernateSession(), new List<System.Collections.Hashtable>(), null, null, databaseUserIdsToQuery, out hashtableByWolwiDatabaseUserId, out hashtableByEntityId, out additionalHashtable);

                // Build the current dictionary with the wanted object key and values (can be multiple per object)
                Dictionary<object, List<FilterPropertyValue>> currentDictionary = new Dictionary<object, List<FilterPropertyValue>>();

                foreach (KeyValuePair<object, List<string>> entry in databaseUserIdsByResultObjectKeys)
                {
                    List<FilterPropertyValue> objectValues = new List<FilterPropertyValue>();

                    foreach (string databaseUserId in entry.Value)
                    {
                        object calculatedValue = null;

                        // User-typed calculated properties store their values by user id and all
                        // others by entity id. The choice of hashtable must match
                        // IsDatabaseUserFilterProperty.
                        if (isDatabaseUserFilterProperty)
                        {
                            calculatedValue = hashtableByWolwiDatabaseUserId != null && hashtableByWolwiDatabaseUserId.ContainsKey(databaseUserId)
                                ? hashtableByWolwiDatabaseUserId[databaseUserId]
                                : null;
                        }
                        else
                        {
                            calculatedValue = hashtableByEntityId != null && hashtableByEntityId.ContainsKey(databaseUserId)
                                ? hashtableByEntityId[databaseUserId]
                                : null;
                        }

                        // Ids without a calculated value are dropped. An object whose entities all
                        // lack values gets an empty list rather than no entry.
                        if (calculatedValue != null)
                        {
                            objectValues.Add(new FilterPropertyValue { PropertyValue = calculatedValue });
                        }
                    }

                    currentDictionary.Add(entry.Key, objectValues);
                }

                result.Add(condition.CalculatedPropertyFullTypeName, currentDictionary);
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is database user filter property] [the specified calculated query property].
        /// </summary>
        /// <param name="calculatedQueryProperty">The calculated query property.</param>
        /// <returns>
        /// <c>true</c> if [is database user filter property] [the specified calculated query property]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDatabaseUserFilterProperty(ICalculatedQueryProperty calculatedQueryProperty)
        {
            return calculatedQueryProperty != null && calculatedQueryProperty.GenericPropertyTargetType != null && (
                calculatedQueryProperty.GenericPropertyTargetType == typeof(ProjectUser) ||
                calculatedQueryProperty.GenericPropertyTargetType == typeof(User) ||
                calculatedQueryProperty.GenericPropertyTargetType == typeof(DatabaseUser));
        }

        /// <summary>
        /// Adds the calculated property conditions recursivly to the list of conditions.
        /// </summary>
        /// <param name="conditions">The conditions.</param>
        /// <param name="parentCondition">The parent condition.</param>
        private void AddCalculatedPropertyConditions(List<HierarchicalQueryCondition> conditions, ConditionBase parentCondition)
        {
            if (parentCondition is CombinedCondition combinedCondition)
            {
                foreach (ConditionBase subCondition in combinedCondition.SubConditions)
                {
                    this.AddCalculatedPropertyConditions(conditions, subCondition);
                }
            }
            else if (parentCondition is HierarchicalQueryCondition hierarchicalQueryPropertyCondition)
            {
                if (!string.IsNullOrWhiteSpace(hierarchicalQueryPropertyCondition.CalculatedPropertyFullTypeName))
                {
                    conditions.Add(hierarchicalQueryPropertyCondition);
                }
            }
        }

        /// <summary>
        /// Objects satisfies filter condition?
        /// </summary>
        /// <param name="hierarchicalQuery">The hierarchical query.</param>
        /// <param name="element">The element.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="calculatedPropertyValues">The calculated property values.</param>
        /// <param name="calculatedPropertiesByCondition">The calculated properties by condition.</param>
        /// <param name="parentQueryEntityKeysForFilter">The parent query entity keys.</param>
        private bool ObjectSatisfiesFilterCondition(HierarchicalQuery hierarchicalQuery, object element, ConditionBase condition, Dictionary<string, Dictionary<object, List<FilterPropertyValue>>> calculatedPropertyValues, Dictionary<HierarchicalQueryCondition, ICalculatedQueryProperty> calculatedPropertiesByCondition, HashSet<string> parentQueryEntityKeysForFilter)
        {
            // A missing condition lets every object pass.
            if (condition == null)
            {
                return true;
            }

            if (condition is CombinedCondition combinedCondition)
            {
                return this.ObjectSatisfiesCombinedFilterCondition(hierarchicalQuery, element, combinedCondition, calculatedPropertyValues, calculatedPropertiesByCondition, parentQueryEntityKeysForFilter);
            }
            else if (condition is HierarchicalQueryCondition hierarchicalQueryPropertyCondition)
            {
                return this.ObjectSatisfiesHierarchicalQueryFilterCondition(hierarchicalQuery, element, hierarchicalQueryPropertyCondition, calculatedPropertyValues, calculatedPropertiesByCondition);
            }
            else if (condition is DetailQueryCountCondition detailQueryCountCondition)
            {
                return this.ObjectSatisfiesDetailQueryCountConditionCondition(hierarchicalQuery, element, detailQueryCountCondition, parentQueryEntityKeysForFilter);
            }
            else
            {
                // Only combined, hierarchical query and detail query count conditions are
                // supported. Any other condition type fails the whole filter.
                throw new NotImplementedException($"Condition with conditionType {condition.GetType().Name} is not allowed.");
            }
        }

        /// <summary>
        /// Objects satisfies combined filter condition?
        /// </summary>
        /// <param name="hierarchicalQuery">The hierarchical query.</param>
        /// <param name="element">The element.</param>
        /// <param name="combinedCondition">The combined condition.</param>
        /// <param name="calculatedPropertyValues">The calculated property values.</param>
        /// <param name="calculatedPropertiesByCondition">The calculated properties by condition.</param>
        /// <param name="parentQueryEntityKeysForFilter">The parent query entity keys.</param>
        private bool ObjectSatisfiesCombinedFilterCondition(HierarchicalQuery hierarchicalQuery, object element, CombinedCondition combinedCondition, Dictionary<string, Dictionary<object, List<FilterPropertyValue>>> calculatedPropertyValues, Dictionary<HierarchicalQueryCondition, ICalculatedQueryProperty> calculatedPropertiesByCondition, HashSet<string> parentQueryEntityKeysForFilter)
        {
            // A combined condition without sub-conditions does not restrict the result.
            if (!combinedCondition.SubConditions.Any())
            {
                return true;
            }

            bool? isConditionValid = null;

            // Sub-conditions are combined strictly left to right with no AND-over-OR precedence.
            // Once the running result is true, an OR stops the loop and returns true. Once it is
            // false, AND sub-conditions are skipped until an OR re-evaluates. For example, with A
            // false, "A AND B OR C" skips B and returns the result of C. With A true, "A OR B AND
            // C" returns true without evaluating B or C.
            foreach (ConditionBase subCondition in combinedCondition.SubConditions)
            {
                // The first sub-condition is always evaluated, whatever its own combination
                // operator is.
                if (isConditionValid != null)
                {
                    if (subCondition.CombinationOperatorToPreviousCondition == Operator.OR)
                    {
                        if (isConditionValid.Value)
                        {
                            break;
                        }
                    }
                    else if (!isConditionValid.Value)
                    {
                        continue;
                    }
                }

                isConditionValid = this.ObjectSatisfiesFilterCondition(
                    hierarchicalQuery,
                    element,
                    subCondition,
                    calculatedPropertyValues,
                    calculatedPropertiesByCondition,
                    parentQueryEntityKeysForFilter);
            }

            // This is null only if nothing was evaluated. Since the list is non-empty, the first
            // sub-condition always sets it.
            return isConditionValid ?? true;
        }

        #endregion
    }
}
