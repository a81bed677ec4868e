/*
 * Builds NHibernate queries over stereotyped elements, their stereotypes and their forms, and
 * filters the results by functional-scope, profile and access-scope rights.
 * GetElementIdsByProperties assembles one HQL string in stages. Each stage removes the filter keys
 * it handles from the caller's dictionary, so whatever is left is read as user-defined property
 * names. The stereotype methods load the FunctionalScopeStereotypeConfiguration rows for the
 * assigned scopes once and group them by stereotype id. For scopes that have no row of their own,
 * they borrow a super stereotype's rows before testing the Create access kind. The form methods
 * find item types through subset-attributed collection properties and registered wrapper extension
 * methods, then keep the forms whose stereotypes pass hierarchy and access-scope checks. The only
 * state shared across calls is the SQL template the static constructor builds once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Newtonsoft.Json.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using NHibernate.Linq;
using Type = System.Type;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    /// <summary>
    /// Holds no instance state; every member is static, so callers use it without creating an
    /// instance and calls may come in any order.
    /// </summary>
    public class EntityQueryService
    {
        private class ReferenceNamesInfo
        {
            private IList<string> Names { get; set; }
        }

        /// <summary>
        /// Composite format string with three slots: {0} a comma-separated profile id list, {1} a
        /// hierarchical stereotype id prefix and {2} the number of profiles. It is filled by
        /// string.Format in GetAllForbiddenProfileStereotypeIds and contains no literal braces, so
        /// no escaping is needed.
        /// </summary>
        private static readonly string GetProfileForbiddenStereoTypesQuery;

        /// <summary>
        /// Runs once before the class is first used, so the template exists before any method
        /// formats it.
        /// </summary>
        static EntityQueryService()
        {
            GetProfileForbiddenStereoTypesQuery =
                GenerateGetProfileForbiddenStereoTypesQuery(new StringBuilder());
        }

        /// <summary>
        /// Returns raw SQL rather than HQL; it uses bracketed table and column names and runs
        /// through CreateSQLQuery. The null check happens before Clear, so a null builder throws
        /// without side effects.
        /// </summary>
        private static string GenerateGetProfileForbiddenStereoTypesQuery(StringBuilder queryBuilder)
        {
            if (queryBuilder == null)
            {
                throw new ArgumentNullException(nameof(queryBuilder));
            }

            // Clearing first means a builder that already holds text still yields only this query.
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT st.[IStereoTypeID] FROM [IStereoType] st");
            queryBuilder.AppendLine("INNER JOIN [ProfileStereoType] pst ON st.[IStereoTypeID] = pst.[StereoTypeID]");
            queryBuilder.AppendLine("INNER JOIN [Profile] p ON p.[ProfileID] = pst.[ProfileID]");
            // The ids go into an IN list, and the LIKE with a trailing % selects the root
            // stereotype and every stereotype whose hierarchical id starts with the root's, that
            // is, its whole subtree.
            queryBuilder.AppendLine("WHERE p.[ProfileID] IN ({0})");
            queryBuilder.AppendLine("AND st.HierarchicalSuperStereotypeId LIKE '{1}%'");
            queryBuilder.AppendLine("GROUP BY st.IStereoTypeID");
            // A stereotype survives only if its row count equals the number of profiles, so it
            // must be linked to every listed profile, assuming each profile links it at most once.
            // Example: profiles 3 and 7 give {2} = 2. A stereotype linked only to profile 3 counts
            // 1 and is dropped.
            queryBuilder.AppendLine("HAVING COUNT(st.[IStereoTypeID]) = {2}");

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Returns the ids, ascending, of elements below contextElement that match every filter. It
        /// mutates properties: the reference-name keys, then matched entity keys, then matched
        /// domain keys are removed, and the rest are treated as user-defined property names. Any
        /// part that cannot be resolved ends in NotSupportedException.
        /// </summary>
        public static IEnumerable<long> GetElementIdsByProperties(
            RiaSession session,
            IElement contextElement,
            Type elementType,
            IStereoType elementStereoType,
            Dictionary<string, object> properties)
        {
            // A plain ILifecycle type is queried as itself; a wrapper type is queried through the
            // entity type named by its DomainEntityWrapperAttribute, and its domain properties are
            // also searched.
            GetEntityType(elementType, out var entityType, out var wrapperType);
            if (entityType == null)
            {
                throw new NotSupportedException($"Type {elementType.Name} is not supported.");
            }

            // These run first so that "StereoType" and "CurrentState" leave the dictionary before
            // the later stages try to match them as entity, domain or user-defined properties.
            var stereoTypeNames = GetReferenceByNameFilters("StereoType", properties);
            var currentStateNames = GetReferenceByNameFilters("CurrentState", properties);

            StringBuilder stringBuilder = new StringBuilder();
            // This is HQL: the entity's class name is the source and elType is the alias that
            // every later fragment refers to.
            stringBuilder.AppendLine("SELECT elType.Id AS Id");
            stringBuilder.AppendLine("FROM " + entityType.Name + " elType");

            // Owner ids in the path are comma terminated, so 'id,' keeps id 12 from also matching
            // 120. The id must also start the path or follow a comma, so 12 does not match 112
            // either.
            stringBuilder.AppendLine($"WHERE ({"elType"}.HierarchicalOwnerId LIKE '{contextElement.Id},%' OR {"elType"}.HierarchicalOwnerId LIKE '%,{contextElement.Id},%')");
            // Each call adds an AND ... IN clause only when its list is non-empty.
            AddReferenceByNameFilters(stringBuilder, "elType", "StereoType", stereoTypeNames);
            AddReferenceByNameFilters(stringBuilder, "elType", "CurrentState", currentStateNames);

            // An explicit list of stereotype names replaces the subtree restriction. Example:
            // names ["Req"] add only Name IN ('Req'), and no OR chain of stereotype ids is built.
            if (stereoTypeNames.Count == 0)
            {
                stringBuilder.AppendLine(
                    $"AND ({CreateQueryForSubStereoTypes(session, elementStereoType, contextElement)})");
            }

            // Keeps an element only if no Pattern has an owner path that is a prefix of the
            // element's owner path.
            stringBuilder.AppendLine(
                "AND (SELECT COUNT(p) FROM Pattern p WHERE elType.HierarchicalOwnerId LIKE p.HierarchicalOwnerId + '%') = 0");

            // Entity properties claim their keys first, so a name that also matches a wrapper or
            // user-defined property is filtered on the entity column only.
            string queryForElementProperties = CreateQueryForElementProperties(entityType, properties);
            stringBuilder.AppendLine(queryForElementProperties);

            // Only wrapper types have domain properties, so plain entity types skip this stage.
            if (wrapperType != null)
            {
                string queryForDomainProperties = CreateQueryForDomainProperties(wrapperType, properties);
                stringBuilder.AppendLine(queryForDomainProperties);
            }

            // With no keys left, the user-defined stage would add nothing, so it is skipped.
            if (properties.Any())
            {
                string queryForUserDefinedProperties =
                    CreateQueryForUserDefinedProperties(session, properties, contextElement, elementStereoType);
                stringBuilder.AppendLine(queryForUserDefinedProperties);
            }

            // The same NHibernate session runs the assembled HQL; the text is captured once for
            // execution.
            ISession hibernateSession = session.GetNHibernateSession();
            var queryAsString = stringBuilder.ToString();

            try
            {
                // List<long> runs the query inside the try, so an HQL QueryException from the
                // assembled text surfaces here and is rewrapped with the original as its inner
                // exception. The OrderBy then sorts the ids in memory when the caller enumerates
                // them.
                return hibernateSession.CreateQuery(queryAsString).List<long>().OrderBy(id => id);
            }
            catch (QueryException e)
            {
                throw new NotSupportedException(
                    "Query could not be evaluated. One or more of the given filter arguments might not be supported.",
                    e);
            }
        }

        /// <summary>
        /// Reads one reference filter as a JSON array of names. Blank or whitespace-only names are
        /// dropped. Example: ["A", " ", "B"] gives ["A","B"].
        /// </summary>
        private static List<string> GetReferenceByNameFilters(
            string referencePropertyName,
            Dictionary<string, object> properties)
        {
            var resultPropertyFilters = new List<string>();
            if (!properties.TryGetValue(referencePropertyName, out var propertyValue))
            {
                return resultPropertyFilters;
            }

            // A value that is not a JArray returns an empty list and leaves its key in place, so
            // it goes on to the later stages as an ordinary property name.
            if (!(propertyValue is JArray stereotypeArray))
            {
                return resultPropertyFilters;
            }

            // ToObject converts the array to strings before filtering.
            foreach (string stereotypeName in stereotypeArray.ToObject<List<string>>())
            {
                if (!string.IsNullOrWhiteSpace(stereotypeName))
                {
                    resultPropertyFilters.Add(stereotypeName);
                }
            }

            // The key is removed only after a JArray was read. An array of only blanks therefore
            // removes the key yet yields no names, so the stereotype subtree filter applies
            // instead.
            properties.Remove(referencePropertyName);

            return resultPropertyFilters;
        }

        /// <summary>
        /// Produces, for example, "AND elType.StereoType.Name IN ('A','B')". The HQL path navigates
        /// from the element to the referenced entity and compares its Name.
        /// </summary>
        private static void AddReferenceByNameFilters(
            StringBuilder stringBuilder,
            string entityAlias,
            string referencePropertyName,
            List<string> referenceNames)
        {
            if (referenceNames.Count == 0)
            {
                return;
            }

            // Each name is quoted and its single quotes doubled, so O'Neil becomes 'O''Neil'.
            IEnumerable<string> wrappedValues = referenceNames.Select(refName => $"'{EscapeQueryValue(refName)}'");
            string commaSeparatedNames = string.Join(",", wrappedValues);
            stringBuilder.AppendLine(
                $"AND {entityAlias}.{referencePropertyName}.Name IN ({commaSeparatedNames})");
        }

        /// <summary>
        /// Doubles single quotes in the ToString form of the value. A null value yields null, which
        /// interpolates as an empty string.
        /// </summary>
        private static string EscapeQueryValue(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Both outputs start null. The caller treats a null entityType as unsupported.
        /// </summary>
        private static void GetEntityType(Type elementType, out Type entityType, out Type wrapperType)
        {
            entityType = null;
            wrapperType = null;

            // A type can match both checks; the wrapper branch then overwrites entityType with the
            // attribute's entity type.
            if (typeof(ILifecycle).IsAssignableFrom(elementType))
            {
                entityType = elementType;
            }

            // Non-wrapper types return here with wrapperType null, so no domain-property stage
            // runs for them.
            if (!typeof(IDomainEntityWrapper).IsAssignableFrom(elementType))
            {
                return;
            }

            DomainEntityWrapperAttribute domainEntityWrapperAttribute =
                DomainEntityWrapperAttribute.GetFromType(elementType);
            if (domainEntityWrapperAttribute == null)
            {
                return;
            }

            // wrapperType is set only when the attribute was found, so a wrapper without it keeps
            // whatever the ILifecycle check gave.
            entityType = domainEntityWrapperAttribute.EntityType;
            wrapperType = elementType;
        }

        /// <summary>
        /// Turns the stereotype and all its sub stereotypes into an OR chain of id comparisons.
        /// Example: ids 5 and 9 give "elType.StereoType.Id = '5' OR elType.StereoType.Id = '9'".
        /// The caller wraps the chain in parentheses so the ORs stay inside one AND term. The list
        /// is never empty, because the root is added first.
        /// </summary>
        private static string CreateQueryForSubStereoTypes(
            RiaSession session,
            IStereoType stereoType,
            IElement contextElement)
        {
            List<IStereoType> subStereoTypes = new List<IStereoType>();
            GetAllSubStereoTypes(session, stereoType, subStereoTypes, contextElement);

            StringBuilder stringBuilder = new StringBuilder();
            foreach (IStereoType subStereoType in subStereoTypes)
            {
                // Every item after the first reference in the list is prefixed with OR.
                if (subStereoTypes.First() != subStereoType)
                {
                    stringBuilder.AppendLine("OR");
                }

                // Compares by id, so the stereotype does not have to be loaded again.
                stringBuilder.AppendLine($"elType.StereoType.Id = '{subStereoType.Id}'");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Depth-first, pre-order: the given stereotype is added before its children. There is no
        /// visited set, so the hierarchy must be acyclic or this recursion does not end.
        /// </summary>
        private static void GetAllSubStereoTypes(
            RiaSession session,
            IStereoType stereoType,
            List<IStereoType> subStereoTypes,
            IElement contextElement)
        {
            subStereoTypes.Add(stereoType);
            // The loop variable holds a sub stereotype despite its name; each one is expanded in
            // turn.
            foreach (IStereoType superStereoType in stereoType.GetSubStereoTypesForContext(session, contextElement))
            {
                GetAllSubStereoTypes(session, superStereoType, subStereoTypes, contextElement);
            }
        }

        /// <summary>
        /// Matches public properties of the entity type whose names are keys and whose types pass
        /// IsPrimitive. It removes those keys and adds one AND condition for each.
        /// </summary>
        private static string CreateQueryForElementProperties(Type entityType, Dictionary<string, object> properties)
        {
            StringBuilder stringBuilder = new StringBuilder();

            //filter element properties
            List<System.Reflection.PropertyInfo> availableEntityProperties = entityType.GetProperties()
                .Where(p => properties.ContainsKey(p.Name)
                            && IsPrimitive(p))
                .ToList();

            // Runs before the keys are consumed, so a forbidden name aborts the whole query with a
            // generic message that does not name the property.
            CheckForForbiddenProperties(availableEntityProperties);

            // Moves the matched values out of the caller's dictionary.
            Dictionary<System.Reflection.PropertyInfo, object> foundEntityProperties =
                CreateDictionaryWithPropertyInfos(availableEntityProperties, properties);

            foreach (KeyValuePair<System.Reflection.PropertyInfo, object> entityProperty in foundEntityProperties)
            {
                string valueForQuery = GetFilterConditionForElementPropertyValue(entityProperty.Key,
                    entityProperty.Value,
                    "elType");

                // A null condition means the value could not be expressed for the property's type,
                // for example "abc" for a long.
                if (valueForQuery == null)
                {
                    throw new NotSupportedException(
                        $"Could not resolve value for property '{entityProperty.Key.Name}'.");
                }

                stringBuilder.AppendLine(
                    $"AND {valueForQuery}");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Maps one value onto an equality test against the entity column. Example: long property
        /// Count with "12" gives "elType.Count = '12'".
        /// </summary>
        private static string GetFilterConditionForElementPropertyValue(System.Reflection.PropertyInfo property,
            object value,
            string propertyAlias)
        {
            var propertyName = property.Name;

            // Null becomes an IS NULL test here, unlike the domain and user-defined variants,
            // which compare against an empty string.
            if (value == null)
            {
                return $"{propertyAlias}.{propertyName} is null";
            }

            // Typed values, empty strings and parseable strings pass; the value goes in through
            // ToString, so true becomes 'True'. An empty string passes and compares against ''.
            if (property.PropertyType == typeof(bool) && (value is bool || string.IsNullOrEmpty(value.ToString()) ||
                                                          bool.TryParse(value.ToString(), out _)))
            {
                return $"{propertyAlias}.{propertyName} = '{value}'";
            }

            if (property.PropertyType == typeof(long) && (value is long || string.IsNullOrEmpty(value.ToString()) ||
                                                          long.TryParse(value.ToString(), out _)))
            {
                return $"{propertyAlias}.{propertyName} = '{value}'";
            }

            if (property.PropertyType == typeof(double) && (value is double ||
                                                            string.IsNullOrEmpty(value.ToString()) ||
                                                            double.TryParse(value.ToString(), out _)))
            {
                return $"{propertyAlias}.{propertyName} = '{value}'";
            }

            // String values are accepted as they are, with quotes escaped; no parsing is
            // attempted.
            if (property.PropertyType == typeof(string))
            {
                return $"{propertyAlias}.{propertyName} = '{EscapeQueryValue(value)}'";
            }

            // DateTime values must parse, so an empty string is rejected here, unlike the numeric
            // and boolean branches.
            if (property.PropertyType == typeof(DateTime) && DateTime.TryParse(value.ToString(), out _))
            {
                return $"{propertyAlias}.{propertyName} = '{value}'";
            }

            // Any other type returns null, because the checks compare exact types. This includes
            // int, enums and nullable types such as long?. The caller turns null into a
            // NotSupportedException.
            return null;
        }

        /// <summary>
        /// Rejects the filter if any matched property has a name declared on IElementEntity,
        /// compared by name only.
        /// </summary>
        private static void CheckForForbiddenProperties(
            IEnumerable<System.Reflection.PropertyInfo> availableEntityProperties)
        {
            //Makes sure, IElement entity proeprties are never accessed
            if (typeof(IElementEntity).GetProperties()
                .Select(p => p.Name)
                .Any(forbiddenProperty => availableEntityProperties.Any(p => p.Name == forbiddenProperty)))
            {
                throw new NotSupportedException(
                    "Query could not be evaluated. One or more of the given filter arguments might not be supported.");
            }
        }

        /// <summary>
        /// Matches wrapper properties marked DomainElementPropertyAttribute whose types pass
        /// IsPrimitive. Each one becomes "AND( EXISTS domain element property row OR EXISTS domain
        /// dependency property row )", correlated to elType.Id by property name and typed value
        /// column.
        /// </summary>
        private static string CreateQueryForDomainProperties(Type wrapperType, Dictionary<string, object> properties)
        {
            StringBuilder domainPropertyStringBuilder = new StringBuilder();
            // The query expression is lazy, so ContainsKey is evaluated while earlier keys are
            // being removed; a second property with an already-consumed name is then skipped.
            Dictionary<System.Reflection.PropertyInfo, object> foundDomainProperties =
                CreateDictionaryWithPropertyInfos(
                    from p in wrapperType.GetProperties()
                    where properties.ContainsKey(p.Name)
                          && Attribute.IsDefined(p, typeof(DomainElementPropertyAttribute))
                          && IsPrimitive(p)
                    select p, properties);

            foreach (KeyValuePair<System.Reflection.PropertyInfo, object> domainProperty in foundDomainProperties)
            {
                // The opening "AND(" groups both EXISTS branches; the closing "))" at the end of
                // the loop closes the second EXISTS and the group.
                domainPropertyStringBuilder.AppendLine("AND( EXISTS (");
                domainPropertyStringBuilder.AppendLine($"FROM {"IDomainElementProperty"} AS dprop");
                domainPropertyStringBuilder.AppendLine($"WHERE dprop.{"DomainElement"}.Id = elType.Id");
                domainPropertyStringBuilder.AppendLine($"AND dprop.PropertyName = '{domainProperty.Key.Name}'");

                string filterCondition =
                    GetFilterConditionForDomainElementPropertyValue(domainProperty.Key, domainProperty.Value, "dprop");
                if (filterCondition == null)
                {
                    throw new NotSupportedException(
                        $"Couldn't resolve value for property '{domainProperty.Key.Name}'.");
                }

                domainPropertyStringBuilder.AppendLine($"AND {filterCondition}");
                domainPropertyStringBuilder.AppendLine(")");
                // The second branch tests the same name and value against domain dependency
                // properties, so either kind of owner satisfies the filter.
                domainPropertyStringBuilder.AppendLine("OR EXISTS (");
                domainPropertyStringBuilder.AppendLine($"FROM {"IDomainDependencyProperty"} AS ddprop");
                domainPropertyStringBuilder.AppendLine(
                    $"WHERE ddprop.{"DomainDependency"}.Id = elType.Id");
                domainPropertyStringBuilder.AppendLine(
                    $"AND ddprop.PropertyName = '{domainProperty.Key.Name}'");
                // This call is not null-checked, but it gets the same property and value as the
                // checked call above, so the result cannot be null here.
                domainPropertyStringBuilder.AppendLine(
                    $"AND {GetFilterConditionForDomainElementPropertyValue(domainProperty.Key, domainProperty.Value, "ddprop")}");
                domainPropertyStringBuilder.AppendLine("))");
            }

            return domainPropertyStringBuilder.ToString();
        }

        /// <summary>
        /// Same type rules as the entity variant, but it targets the typed ValueAs columns of the
        /// aliased property row. Example: double 1.5 gives "dprop.ValueAsDouble = '1.5'".
        /// </summary>
        private static string GetFilterConditionForDomainElementPropertyValue(
            System.Reflection.PropertyInfo property,
            object value,
            string propertyAlias)
        {
            // Null is turned into an empty string: bool, long and double then compare against '',
            // while DateTime fails to parse and returns null.
            if (value == null)
            {
                value = string.Empty;
            }

            if (property.PropertyType == typeof(bool) && (value is bool || string.IsNullOrEmpty(value.ToString()) ||
                                                          bool.TryParse(value.ToString(), out _)))
            {
                return $"{propertyAlias}.ValueAsBool = '{value}'";
            }

            if (property.PropertyType == typeof(long) && (value is long || string.IsNullOrEmpty(value.ToString()) ||
                                                          long.TryParse(value.ToString(),
                                                              out _)))
            {
                return $"{propertyAlias}.ValueAsLong = '{value}'";
            }

            if (property.PropertyType == typeof(double) && (value is double || string.IsNullOrEmpty(value.ToString()) ||
                                                            double.TryParse(value.ToString(), out _)))
            {
                return $"{propertyAlias}.ValueAsDouble = '{value}'";
            }

            if (property.PropertyType == typeof(string))
            {
                return $"{propertyAlias}.ValueAsString = '{EscapeQueryValue(value)}'";
            }

            if (property.PropertyType == typeof(DateTime) && DateTime.TryParse(value.ToString(), out _))
            {
                return $"{propertyAlias}.ValueAsDateTime = '{value}'";
            }

            return null;
        }

        /// <summary>
        /// insert sql query to filter for user defined properties
        /// </summary>
        private static string CreateQueryForUserDefinedProperties(
            RiaSession session,
            Dictionary<string, object> properties,
            IElement contextElement,
            IStereoType elementStereoType)
        {
            // For each remaining key, collects every property type with that name from the element
            // stereotype's super chain and from its sub stereotypes. It throws if none is found.
            // It then ANDs a group that ORs one test for each property type found.
            StringBuilder stringBuilder = new StringBuilder();

            foreach (KeyValuePair<string, object> keyValuePair in properties)
            {
                List<IPropertyType> propertyTypes = new List<IPropertyType>();
                // Yields at most one property type, found by widening the search up the super
                // stereotype chain.
                IPropertyType stereoTypePropertyType =
                    GetStereoTypePropertyTypeForSuperStereoType(session, elementStereoType, keyValuePair.Key);
                if (stereoTypePropertyType != null)
                {
                    propertyTypes.Add(stereoTypePropertyType);
                }

                // Each direct sub stereotype and its subtree may add matches, so the same property
                // type can appear more than once; Distinct below removes repeats.
                foreach (IStereoType subStereoType in elementStereoType.GetSubStereoTypesForContext(session,
                             contextElement))
                {
                    GetStereoTypePropertyTypeForSubStereoType(session, subStereoType, keyValuePair.Key,
                        contextElement, propertyTypes);
                }

                // Names known to no stereotype in either direction end the query with
                // NotSupportedException.
                if (!propertyTypes.Any())
                {
                    throw new NotSupportedException(
                        $"Could not resolve Property {keyValuePair.Key}");
                }

                stringBuilder.AppendLine("AND(");

                // Distinct keeps the first occurrence in place, so propertyTypes.First() is also
                // the first item enumerated here.
                foreach (IPropertyType propertyType in propertyTypes.Distinct())
                {
                    var filterCondition = GetFilterConditionForUserDefinedProperty(propertyType,
                        keyValuePair.Value);
                    if (filterCondition == null)
                    {
                        throw new NotSupportedException(
                            $"Could not resolve value for property '{propertyType.Name}'.");
                    }

                    // Only the first property type opens with a bare EXISTS; the rest are joined
                    // with OR EXISTS.
                    if (propertyTypes.First() == propertyType)
                    {
                        stringBuilder.AppendLine("EXISTS (");
                    }
                    else
                    {
                        stringBuilder.AppendLine("OR EXISTS (");
                    }

                    //get all properties for element
                    stringBuilder.AppendLine($"FROM {"IProperty"} AS prop");
                    stringBuilder.AppendLine($"WHERE prop.Parent.Id = elType.Id");
                    stringBuilder.AppendLine($"AND prop.PropertyType.Id = '{propertyType.Id}'");
                    stringBuilder.AppendLine($"AND {filterCondition}");
                    stringBuilder.AppendLine(")");
                    // Fallback branch: if the element has no stored property of this type, the
                    // filter is tested against the property row registered as that type's default,
                    // PropertyTypeWhereIAmDefault. Each EXISTS declares its own prop alias, so
                    // filterCondition binds to the innermost one.
                    stringBuilder.AppendLine($"OR(not EXISTS (");
                    stringBuilder.AppendLine($"FROM {"IProperty"} AS prop");
                    stringBuilder.AppendLine($"WHERE prop.Parent.Id = elType.Id");
                    stringBuilder.AppendLine($"AND prop.PropertyType.Id = '{propertyType.Id}'");
                    stringBuilder.AppendLine(")");
                    // This subquery is not correlated to elType; it checks only the default row of
                    // the property type.
                    stringBuilder.AppendLine("AND EXISTS(");
                    stringBuilder.AppendLine($"FROM {"IProperty"} AS prop");
                    stringBuilder.AppendLine(
                        $"WHERE prop.PropertyTypeWhereIAmDefault.Id = '{propertyType.Id}'");
                    stringBuilder.AppendLine(
                        $"AND {filterCondition}");
                    stringBuilder.AppendLine("))");
                }

                stringBuilder.AppendLine(")");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Searches the stereotype and all its sub stereotypes, in the session context, for the
        /// first property type whose name matches exactly (case-sensitive). Without a match it
        /// climbs to the super stereotype, whose subtree includes the earlier one. Example: A &gt;
        /// B &gt; C, starting at C, searches C's subtree, then B's, then A's.
        /// </summary>
        private static IPropertyType GetStereoTypePropertyTypeForSuperStereoType(
            RiaSession session,
            IStereoType stereoType,
            string propertyName)
        {
            // SelectMany flattens the property types of every stereotype in the subtree before
            // picking the first name match.
            IPropertyType propertyType = stereoType
                .GetStereoTypeWithAllSubStereoTypes(session, SessionExtension.GetContext(session))
                .SelectMany(st => st.PropertyTypes)
                .FirstOrDefault(pt => pt.Name.Equals(propertyName));
            if (propertyType != null)
            {
                return propertyType;
            }

            // Reaching a stereotype with no super stereotype ends the search with null.
            if (stereoType.SuperStereotype != null)
            {
                return GetStereoTypePropertyTypeForSuperStereoType(session, stereoType.SuperStereotype, propertyName);
            }

            return null;
        }

        /// <summary>
        /// Adds the first match from this stereotype's subtree, then recurses into each sub
        /// stereotype. Overlapping subtrees can add the same property type several times.
        /// </summary>
        private static void GetStereoTypePropertyTypeForSubStereoType(
            RiaSession session,
            IStereoType stereoType,
            string propertyName,
            IElement contextElement,
            List<IPropertyType> propertyTypes)
        {
            // Uses the session context for the subtree, while the recursion below uses
            // contextElement to find sub stereotypes.
            IPropertyType propertyType = stereoType
                .GetStereoTypeWithAllSubStereoTypes(session, SessionExtension.GetContext(session))
                .SelectMany(st => st.PropertyTypes)
                .FirstOrDefault(pt => pt.Name.Equals(propertyName));
            if (propertyType != null)
            {
                propertyTypes.Add(propertyType);
            }

            // Null here stops the recursion for this branch.
            IEnumerable<IStereoType> subStereoTypes = stereoType.GetSubStereoTypesForContext(session, contextElement);
            if (subStereoTypes != null)
            {
                foreach (IStereoType subStereoType in subStereoTypes)
                {
                    GetStereoTypePropertyTypeForSubStereoType(session, subStereoType, propertyName, contextElement,
                        propertyTypes);
                }
            }
        }

        /// <summary>
        /// Builds the value test on the outer prop alias, chosen by the property type's kind.
        /// Unsupported kinds and unparseable values return null, which the caller turns into
        /// NotSupportedException. Example: a numeric type with "abc" returns null.
        /// </summary>
        private static string GetFilterConditionForUserDefinedProperty(
            IPropertyType propertyType,
            object value)
        {
            // Null becomes an empty string: boolean, double and numeric kinds accept it, while
            // date kinds fail to parse and return null.
            if (value == null)
            {
                value = string.Empty;
            }

            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    if (!(value is bool) && !string.IsNullOrEmpty(value.ToString()) &&
                        !bool.TryParse(value.ToString(), out _))
                    {
                        return null;
                    }

                    return $"prop.ValueAsBool = '{value}'";
                // Enum values are matched by the name of the referenced enum value through a
                // nested EXISTS joined on prop.ValueAsEnumValue. Example: "High" gives enum.Name =
                // 'High'.
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.AppendLine("EXISTS (");
                    stringBuilder.AppendLine($"FROM {"IEnumPropertyTypeValue"} AS enum");
                    stringBuilder.AppendLine(
                        $"WHERE prop.PropertyType.Id = '{propertyType.Id}'");
                    stringBuilder.AppendLine(
                        $"AND enum.Id = prop.ValueAsEnumValue.Id");
                    stringBuilder.AppendLine(
                        $"AND enum.Name = '{EscapeQueryValue(value)}'");
                    stringBuilder.AppendLine(")");
                    return stringBuilder.ToString();
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    return $"prop.ValueAsString = '{EscapeQueryValue(value)}'";
                case PropertyTypeType.PTT_DATEPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    // Both date kinds compare the original ToString text after only checking that
                    // it parses.
                    if (!DateTime.TryParse(value.ToString(), out _))
                    {
                        return null;
                    }

                    return $"prop.ValueAsDateTime = '{value}'";
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (!(value is double) && !string.IsNullOrEmpty(value.ToString()) &&
                        !double.TryParse(value.ToString(), out _))
                    {
                        return null;
                    }

                    return $"prop.ValueAsDouble = '{value}'";
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    if (!(value is long) && !string.IsNullOrEmpty(value.ToString()) &&
                        !long.TryParse(value.ToString(), out _))
                    {
                        return null;
                    }

                    return $"prop.ValueAsLong = '{value}'";
                // Any other kind cannot be filtered and yields null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies each matched property's value out of the dictionary and removes the key; this
        /// removal is what leaves only unclaimed keys for the later stages.
        /// </summary>
        private static Dictionary<System.Reflection.PropertyInfo, object> CreateDictionaryWithPropertyInfos(
            IEnumerable<System.Reflection.PropertyInfo> properties,
            Dictionary<string, object> fromDictionary)
        {
            Dictionary<System.Reflection.PropertyInfo, object> result =
                new Dictionary<System.Reflection.PropertyInfo, object>();
            foreach (var property in properties)
            {
                // The indexer requires the name to still be a key when reached; callers filter
                // with ContainsKey first.
                var value = fromDictionary[property.Name];
                result.Add(property, value);
                // Removing the key here makes the user-defined stage skip names already handled.
                fromDictionary.Remove(property.Name);
            }

            return result;
        }

        /// <summary>
        /// True for value types (structs, enums, nullable types), primitives and string. Because
        /// decimal, DateTime, DateTimeOffset, TimeSpan and Guid are value types, the list and the
        /// TypeCode check add only string in practice. Example: Guid gives true, List&lt;string&gt;
        /// gives false.
        /// </summary>
        private static bool IsPrimitive(System.Reflection.PropertyInfo property)
        {
            Type type = property.PropertyType;
            return type.IsValueType || type.IsPrimitive
                                    || new[]
                                    {
                                        typeof(string),
                                        typeof(decimal),
                                        typeof(DateTime),
                                        typeof(DateTimeOffset),
                                        typeof(TimeSpan),
                                        typeof(Guid)
                                    }.Contains(type)
                                    || Convert.GetTypeCode(type) != TypeCode.Object;
        }

        /// <summary>
        /// Uses the session's default context and delegates; only the session, root stereotype and
        /// flag are passed on.
        /// </summary>
        public static IEnumerable<IStereoType> GetAvailableStereoTypes(
            RiaSession session,
            Type entityType,
            IStereoType rootStereoType,
            bool queryStereoTypesForCreateOfEntity)
        {
            return GetAvailableStereoTypes(session, rootStereoType, queryStereoTypesForCreateOfEntity,
                session.GetContextOrDefault());
        }

        /// <summary>
        /// A call with exactly these four arguments binds here, not to the overload with an
        /// optional trailing bool, because C# prefers candidates that need no default arguments.
        /// The bool then means queryStereoTypesForCreateOfEntity.
        /// </summary>
        public static IEnumerable<IStereoType> GetAvailableStereoTypes(
            RiaSession session,
            IStereoType rootStereoType,
            bool queryStereoTypesForCreateOfEntity,
            IElement contextProjectOrOrganization)
        {
            // Uses the session's own project user, which may be null; the private overload then
            // treats the call as having no rights restriction.
            ProjectUser projectUser = session.GetProjectUserOrDefault();

            return GetAvailableStereoTypes(session, contextProjectOrOrganization, projectUser,
                rootStereoType,
                queryStereoTypesForCreateOfEntity);
        }

        /// <summary>
        /// With alwaysProjectSpecific, the rights are those of the user's project user in the given
        /// project context rather than the session's project user (e.g. for a target chosen in
        /// another project); the stereotypes are checked for creating elements unless told otherwise.
        /// </summary>
        public static IEnumerable<IStereoType> GetAvailableStereoTypes(
            RiaSession session,
            IStereoType rootStereoType,
            bool alwaysProjectSpecific,
            IElement contextProjectOrOrganization,
            bool queryStereoTypesForCreateOfEntity = true)
        {
            // A context that is not a Project falls back to the session's project user even when
            // alwaysProjectSpecific is true.
            ProjectUser projectUser = alwaysProjectSpecific && contextProjectOrOrganization is Project project
                ? session.GetDatabaseUser().GetProjectUser(project)
                : session.GetProjectUserOrDefault();

            return GetAvailableStereoTypes(session, contextProjectOrOrganization, projectUser,
                rootStereoType,
                queryStereoTypesForCreateOfEntity);
        }

        /// <summary>
        /// Returns three lists: every stereotype in the root's subtree, those allowed for creating
        /// elements, and those allowed at all. The two allowed lists also drop subtrees with an
        /// ObjectiF type and profile-forbidden stereotypes, depending on the two flags.
        /// </summary>
        public static AvailableStereoTypesWithRightsInfo GetAvailableStereoTypesWithRights(
            RiaSession session,
            DatabaseUser dbUser,
            IStereoType rootStereoType,
            Project contextProject,
            bool excludeSubStereoTypesWithObjectifType = true,
            bool excludeProfileStereoTypes = true)
        {
            ProjectUser projectUser = dbUser.GetProjectUser(contextProject);
            ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo) session.SessionInfo;
            ISession hibernateSession = session.GetNHibernateSession();
            IList<IStereoType> allStereoTypes = rootStereoType.GetStereoTypeWithAllSubStereoTypes(
                session,
                contextProject);
            // A database user with no project user in this project gives an empty array and so no
            // restrictions.
            FunctionalScope[] assignedFunctionalScopes = projectUser?.GetAllFunctionalScopesRecursive().ToArray() ??
                                                         new FunctionalScope[0];

            //No access kind was assigned or user has no project r (no projectuser from context has been loaded) - no access restriction to stereotypes
            if (assignedFunctionalScopes == null || !assignedFunctionalScopes.Any())
            {
                // Without scopes, all three lists are the same unfiltered subtree list.
                return new AvailableStereoTypesWithRightsInfo(allStereoTypes, allStereoTypes, allStereoTypes);
            }

            // Loaded once and shared by both insufficiency checks below, so the configurations are
            // queried a single time.
            IList<FunctionalScopeStereotypeConfiguration> functionalScopeStereoTypeConfigurations =
                GetFunctionalScopeStereoTypeConfigurations(
                    hibernateSession,
                    assignedFunctionalScopes,
                    allStereoTypes);

            // With true, a stereotype also needs an all-scopes-covered configuration set that
            // marks it available for creating elements; with false, only the Create access kind is
            // tested.
            HashSet<long> idsOfCreateStereoTypesWithoutSufficientRight =
                GetInsufficientAccessKindStereoTypeIds(
                    assignedFunctionalScopes,
                    functionalScopeStereoTypeConfigurations,
                    allStereoTypes,
                    true);

            HashSet<long> idsOfAllStereoTypesWithoutSufficientRight =
                GetInsufficientAccessKindStereoTypeIds(
                    assignedFunctionalScopes,
                    functionalScopeStereoTypeConfigurations,
                    allStereoTypes,
                    false);

            // Both exclusions apply to both result lists; turning either flag off replaces it with
            // an empty list.
            IList<string> forbiddenHierarchies = excludeSubStereoTypesWithObjectifType
                ? rootStereoType.GetHierarchicalIdsOfSubStereoTypesWithObjectifType(hibernateSession)
                : new List<string>();
            IList<long> forbiddenProfileStereoTypeHids = excludeProfileStereoTypes
                ? GetAllForbiddenProfileStereotypeIds(hibernateSession, projectUser, rootStereoType)
                : new List<long>();
            // Two separate criteria queries; they differ only in which insufficient-id set is
            // excluded.
            IList<IStereoType> availableCreateStereoTypes = GetAvailableStereoTypesWithRights(hibernateSession, contextProject, rootStereoType,
                idsOfCreateStereoTypesWithoutSufficientRight, forbiddenProfileStereoTypeHids, forbiddenHierarchies);
            IList<IStereoType> availableStereoTypes = GetAvailableStereoTypesWithRights(hibernateSession, contextProject, rootStereoType,
                idsOfAllStereoTypesWithoutSufficientRight, forbiddenProfileStereoTypeHids, forbiddenHierarchies);

            return new AvailableStereoTypesWithRightsInfo(allStereoTypes, availableCreateStereoTypes,
                availableStereoTypes);
        }

        /// <summary>
        /// Selects the root's subtree by hierarchical-id prefix, restricted to the project context.
        /// It excludes the union of insufficient and profile-forbidden ids, and every subtree whose
        /// hierarchical id starts with a forbidden prefix.
        /// </summary>
        private static IList<IStereoType> GetAvailableStereoTypesWithRights(ISession session, Project contextProject,
            IStereoType rootStereoType,
            HashSet<long> idsOfStereoTypesWithInsufficientRight, IList<long> profileForbiddenStereoTypeIds,
            IList<string> subStereoTypeWithTypeHids)
        {
            ICriteria stereoTypeCriteria = session.CreateCriteria<IStereoType>().Add(
                Restrictions.Like(
                    "HierarchicalSuperStereotypeId",
                    rootStereoType.HierarchicalSuperStereotypeId + "%"));
            stereoTypeCriteria.Add(IStereoTypeExtension.GetStereoTypeContextFilter(contextProject));

            // Union removes ids that occur in both sets before they become one NOT IN restriction.
            stereoTypeCriteria.Add(Restrictions.Not(
                Restrictions.In("Id", idsOfStereoTypesWithInsufficientRight.Union(profileForbiddenStereoTypeIds)
                    .ToArray())));
            // Each forbidden prefix adds its own NOT LIKE, so a whole subtree is removed per
            // entry.
            foreach (var subStereoTypeWithTypeHid in subStereoTypeWithTypeHids)
            {
                stereoTypeCriteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalSuperStereotypeId",
                    subStereoTypeWithTypeHid + "%")));
            }

            return stereoTypeCriteria.List<IStereoType>().ToList();
        }

        /// <summary>
        /// Evaluates each stereotype against already-loaded configurations and returns the ids that
        /// fail.
        /// </summary>
        private static HashSet<long> GetInsufficientAccessKindStereoTypeIds(FunctionalScope[] assignedFunctionalScopes,
            IList<FunctionalScopeStereotypeConfiguration> functionalScopeStereoTypeConfigurations,
            IList<IStereoType> allStereoTypes,
            bool checkStereotypeIsAvailableForCreatingElements)
        {
            HashSet<long> idsOfStereoTypesWithInsufficientAccessKind = new HashSet<long>();
            //no functional scope was assigned (no project rights loaded) - no access restriction to
            //stereotypes for creating elements
            if (assignedFunctionalScopes == null || assignedFunctionalScopes.Length == 0)
            {
                return idsOfStereoTypesWithInsufficientAccessKind;
            }

            // With no configurations this returns empty, which matches what the per-stereotype
            // check returns when the map is empty.
            if (functionalScopeStereoTypeConfigurations == null || functionalScopeStereoTypeConfigurations.Count == 0)
            {
                return idsOfStereoTypesWithInsufficientAccessKind;
            }

            IDictionary<long, List<FunctionalScopeStereotypeConfiguration>>
                assignedFunctionalScopeStereotypeConfigurationsByStereoTypeHid =
                    MapStereoTypeIdToAssignedStereoTypeConfigurations(functionalScopeStereoTypeConfigurations);
            foreach (IStereoType stereoType in allStereoTypes)
            {
                if (!HasAccessToCreateElementOfStereoType(stereoType, assignedFunctionalScopes,
                        assignedFunctionalScopeStereotypeConfigurationsByStereoTypeHid,
                        checkStereotypeIsAvailableForCreatingElements))
                {
                    idsOfStereoTypesWithInsufficientAccessKind.Add(stereoType.Id);
                }
            }

            return idsOfStereoTypesWithInsufficientAccessKind;
        }

        /// <summary>
        /// Selects the root's subtree in the given context, then removes profile-restricted
        /// hierarchies, subtrees with an ObjectiF type, and the individual ids that lack the needed
        /// access kind.
        /// </summary>
        private static IEnumerable<IStereoType> GetAvailableStereoTypes(
            RiaSession session,
            IElement contextProjectOrOrganization,
            ProjectUser projectUser,
            IStereoType rootStereoType,
            bool queryStereoTypesForCreateOfEntity)
        {
            ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo) session.SessionInfo;
            ISession hibernateSession = session.GetNHibernateSession();
            ICriteria stereoTypeCriteria = hibernateSession.CreateCriteria<IStereoType>().Add(
                Restrictions.Like(
                    "HierarchicalSuperStereotypeId",
                    rootStereoType.HierarchicalSuperStereotypeId + "%"));
            stereoTypeCriteria.Add(IStereoTypeExtension.GetStereoTypeContextFilter(contextProjectOrOrganization));

            // These are hierarchical ids, used as prefixes, so each one removes a whole subtree.
            IEnumerable<string> profileInaccessibleStereoTypeHierarchyHids =
                GetForbiddenProfileStereotypeHierarchiesFilter(hibernateSession, sessionInfo, rootStereoType);
            IList<string> forbiddenStereoTypeHierarchyHids =
                rootStereoType.GetHierarchicalIdsOfSubStereoTypesWithObjectifType(hibernateSession);

            // The flag decides whether the configuration's create-availability mark is also
            // required.
            HashSet<long> stereoTypesWithoutEditOrCreateKind =
                GetInsufficientAccessKindStereoTypeIds(session, projectUser, rootStereoType,
                    queryStereoTypesForCreateOfEntity);
            foreach (string forbiddenHierarchy in profileInaccessibleStereoTypeHierarchyHids.Union(
                         forbiddenStereoTypeHierarchyHids))
            {
                stereoTypeCriteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalSuperStereotypeId",
                    forbiddenHierarchy + "%")));
            }

            // Each id adds its own NOT = restriction to the criteria.
            foreach (var stereotypeHIdWithoutEditAccess in stereoTypesWithoutEditOrCreateKind)
            {
                stereoTypeCriteria.Add(Restrictions.Not(Restrictions.Eq("Id", stereotypeHIdWithoutEditAccess)));
            }

            return stereoTypeCriteria.List<IStereoType>().ToList();
        }

        /// <summary>
        /// Returns ids of stereotypes in the root's subtree that are linked to every profile
        /// available to the project user. With no project user or no profiles, it returns an empty
        /// list and nothing is excluded.
        /// </summary>
        private static IList<long> GetAllForbiddenProfileStereotypeIds(ISession hibernateSession,
            ProjectUser projectUser, IStereoType rootStereoType)
        {
            if (projectUser == null)
            {
                return new List<long>();
            }

            // Only the profile ids are needed; they are longs, so joining them yields digits and
            // commas only.
            List<long> availableProfileIds = projectUser.GetAvailableProfiles().Select(profile => profile.Id).ToList();
            if (availableProfileIds.Count == 0)
            {
                return new List<long>();
            }

            // Example: profiles 3 and 7 give "IN (3,7)" and "= 2", with the root's hierarchical id
            // as the LIKE prefix.
            var sqlQuery = string.Format(GetProfileForbiddenStereoTypesQuery,
                string.Join(",", availableProfileIds), rootStereoType.HierarchicalSuperStereotypeId,
                availableProfileIds.Count);
            return hibernateSession.CreateSQLQuery(sqlQuery).List<long>();
        }

        /// <summary>
        /// Returns hierarchical ids of stereotypes in the root's subtree that are linked to the
        /// session's profile, if one is set, or to any built-in profile with no organization and no
        /// project.
        /// </summary>
        private static IEnumerable<string> GetForbiddenProfileStereotypeHierarchiesFilter(
            ISession nhSession,
            ObjectifSessionInfo objectifSession,
            IStereoType rootStereoType)
        {
            string builtInFilter = string.Empty;
            // The trailing " OR " chains onto the built-in condition. Example: profile id 5 gives
            // "([Profile].ProfileID = 5 OR ([Profile].IsBuildIn = 1 ...))".
            if (objectifSession.ProfileEntityId != null)
            {
                builtInFilter = $"[Profile].ProfileID = {objectifSession.ProfileEntityId.Id} OR ";
            }

            string query =
                $"SELECT HierarchicalSuperStereotypeId FROM IStereoType INNER JOIN ProfileStereoType on IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID INNER JOIN [Profile] ON [Profile].ProfileID = ProfileStereoType.ProfileID WHERE HierarchicalSuperStereotypeId like '{rootStereoType.HierarchicalSuperStereotypeId}%' AND ({builtInFilter}([Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL))";
            return nhSession.CreateSQLQuery(query).List<string>();
        }

        /// <summary>
        /// Resolves the context from the project user, then delegates.
        /// </summary>
        public static HashSet<long> GetInsufficientAccessKindStereoTypeIds(RiaSession session,
            ProjectUser projectUser,
            IStereoType rootStereoType,
            bool checkStereotypeIsAvailableForCreatingElements)
        {
            IElement contextProjectOrOrganization =
                session.GetContextOrDefault(projectUser);
            return GetInsufficientAccessKindStereoTypeIds(session, projectUser, contextProjectOrOrganization,
                rootStereoType,
                checkStereotypeIsAvailableForCreatingElements);
        }

        /// <summary>
        /// Returns an empty set, meaning no restriction, when there is no project user or no
        /// assigned scope; otherwise it checks the root's whole subtree in the given context.
        /// </summary>
        private static HashSet<long> GetInsufficientAccessKindStereoTypeIds(RiaSession session,
            ProjectUser projectUser,
            IElement contextProjectOrOrganization,
            IStereoType rootStereoType,
            bool checkStereotypeIsAvailableForCreatingElements)
        {
            // The same empty set is returned from each early exit.
            HashSet<long> idsOfStereoTypesWithInsufficientAccessKind = new HashSet<long>();
            //no functionalscopes were assigned - no access restriction to stereotypes for creating elements
            if (projectUser == null)
            {
                return idsOfStereoTypesWithInsufficientAccessKind;
            }

            FunctionalScope[] assignedFunctionalScopes = projectUser.GetAllFunctionalScopesRecursive().ToArray();
            if (assignedFunctionalScopes.Length == 0)
            {
                return idsOfStereoTypesWithInsufficientAccessKind;
            }

            // Includes the root itself, so its own id can appear in the result.
            IList<IStereoType> stereoTypes =
                rootStereoType.GetStereoTypeWithAllSubStereoTypes(session, contextProjectOrOrganization);
            return GetInsufficientAccessKindStereoTypeIds(session, assignedFunctionalScopes, stereoTypes,
                checkStereotypeIsAvailableForCreatingElements);
        }

        /// <summary>
        /// Checks one stereotype for a project user, who must not be null because the scopes are
        /// read from it first.
        /// </summary>
        public static bool HasAccessToCreateElementOfStereoType(
            RiaSession session,
            ProjectUser projectUser,
            IStereoType stereoType,
            bool queryStereoTypesForCreateOfEntity)
        {
            // GetAllFunctionalScopesRecursive supplies all assigned scopes to check.
            FunctionalScope[] functionalScopes = projectUser.GetAllFunctionalScopesRecursive().ToArray();
            if (functionalScopes.Length == 0)
            {
                //No FunctionalScope was assigned - No access kind restriction for creating elements
                return true;
            }

            // Only this stereotype's configurations are loaded, so the super-stereotype fallback
            // can only use rows that belong to it.
            HashSet<long> idsOfStereoTypesWithInsufficientAccessKind = GetInsufficientAccessKindStereoTypeIds(session,
                functionalScopes,
                new List<IStereoType> {stereoType},
                queryStereoTypesForCreateOfEntity);
            return !idsOfStereoTypesWithInsufficientAccessKind.Contains(stereoType.Id);
        }

        /// <summary>
        /// Loads configurations for the given stereotypes and scopes, groups them by stereotype id,
        /// and collects the ids that fail the check. With no scopes, every stereotype passes.
        /// </summary>
        public static HashSet<long> GetInsufficientAccessKindStereoTypeIds(
            RiaSession session,
            FunctionalScope[] assignedFunctionalScopes,
            IList<IStereoType> allStereoTypes,
            bool checkStereotypeIsAvailableForCreatingElements)
        {
            HashSet<long> idsOfStereoTypesWithInsufficientAccessKind = new HashSet<long>();

            // Configurations are loaded only for stereotypes in the given list; the
            // super-stereotype fallback later sees only rows in this set.
            IList<FunctionalScopeStereotypeConfiguration> functionalScopeStereoTypeConfigurations =
                GetFunctionalScopeStereoTypeConfigurations(
                    session.GetNHibernateSession(),
                    assignedFunctionalScopes,
                    allStereoTypes);
            IDictionary<long, List<FunctionalScopeStereotypeConfiguration>>
                assignedFunctionalScopeStereotypeConfigurationsByStereoTypeHid =
                    MapStereoTypeIdToAssignedStereoTypeConfigurations(functionalScopeStereoTypeConfigurations);

            foreach (IStereoType stereoType in allStereoTypes)
            {
                if (!HasAccessToCreateElementOfStereoType(stereoType, assignedFunctionalScopes,
                        assignedFunctionalScopeStereotypeConfigurationsByStereoTypeHid,
                        checkStereotypeIsAvailableForCreatingElements))
                {
                    idsOfStereoTypesWithInsufficientAccessKind.Add(stereoType.Id);
                }
            }

            return idsOfStereoTypesWithInsufficientAccessKind;
        }

        /// <summary>
        /// Returns the configuration rows for any assigned scope and any listed stereotype.
        /// </summary>
        private static IList<FunctionalScopeStereotypeConfiguration> GetFunctionalScopeStereoTypeConfigurations(
            ISession session,
            FunctionalScope[] assignedFunctionalScopes,
            IList<IStereoType> allStereoTypes)
        {
            // SelectMode.Fetch loads StereoType in the same query, so later grouping by
            // StereoType.Id and reading its Name need no extra loads.
            return session.CreateCriteria<FunctionalScopeStereotypeConfiguration>()
                .Fetch(SelectMode.Fetch, "StereoType")
                .Add(Restrictions.In("FunctionalScope", assignedFunctionalScopes))
                .Add(Restrictions.In("StereoType", allStereoTypes.ToArray()))
                .List<FunctionalScopeStereotypeConfiguration>();
        }

        /// <summary>
        /// Groups rows by stereotype id; each group is a new List owned by the map. When a
        /// stereotype has its own entry, GetScopeConfigurationsForStereoType returns that same list
        /// and the availability walk appends super rows to it, so the additions stay in the map for
        /// later stereotypes.
        /// </summary>
        private static IDictionary<long, List<FunctionalScopeStereotypeConfiguration>>
            MapStereoTypeIdToAssignedStereoTypeConfigurations(
                IList<FunctionalScopeStereotypeConfiguration> assignedStereoTypeConfigurations)
        {
            return assignedStereoTypeConfigurations.GroupBy(c => c.StereoType.Id).ToDictionary(g => g.Key,
                g => g.ToList());
        }

        /// <summary>
        /// Decides whether the scopes grant Create for one stereotype. It first gathers the
        /// stereotype's own rows plus super rows for scopes it lacks, then applies the
        /// create-availability mark, the artifact-child rule, the empty-configuration rule, and
        /// finally any row's Create flag.
        /// </summary>
        private static bool HasAccessToCreateElementOfStereoType(IStereoType stereoType,
            FunctionalScope[] assignedFunctionalScopes,
            IDictionary<long, List<FunctionalScopeStereotypeConfiguration>> assignedStereoTypeConfigurations,
            bool checkStereotypeIsAvailableForCreatingElements)
        {
            if (assignedFunctionalScopes.Length == 0)
            {
                //No FunctionalScope was assigned - no access kind restriction for creating elements
                return true;
            }

            // The out flag reports whether the stereotype is available for creating elements.
            FunctionalScopeStereotypeConfiguration[] functionalScopeStereotypeConfigurations =
                GetScopeConfigurationsForStereoType(stereoType, assignedFunctionalScopes,
                    assignedStereoTypeConfigurations, checkStereotypeIsAvailableForCreatingElements,
                    out var stereotypeIsAvailableForCreatingElements)
                    .ToArray();
            // Only false when every scope was covered, the flag was checked, and no covering row
            // marks the stereotype available.
            if (!stereotypeIsAvailableForCreatingElements)
            {
                return false;
            }

            //special case: sub stereotypes of artifact and artifactrelationship stereotypes are restricted to the available access kind of the parent stereotype
            string[] artifactRootStereoTypes = {"Artifact", "ArtifactRelationship"};
            // Example: two scopes and a child of Artifact with one own row, plus an Artifact row
            // for the second scope. The rows not named Artifact or ArtifactRelationship count 1,
            // which is less than 2, so access is granted whatever their access kinds.
            if (functionalScopeStereotypeConfigurations.Count(config =>
                    !artifactRootStereoTypes.Contains(config.StereoType.Name)) < assignedFunctionalScopes.Length &&
                stereoType.SuperStereotype != null &&
                artifactRootStereoTypes.Contains(stereoType.SuperStereotype.Name))
            {
                return true;
            }
            // No rows for the stereotype or any super means no restriction.
            if (functionalScopeStereotypeConfigurations.Length == 0)
            {
                return true;
            }

            // One scope granting Create is enough. Example: rows with Read and with Read|Create
            // give true.
            return functionalScopeStereotypeConfigurations.Any(config =>
                config.FunctionalScopeAccessKind.HasFlag(AccessKind.Create));
        }

        /// <summary>
        /// Takes the stereotype's own rows, or a new empty list, and lets the availability walk
        /// append super rows for uncovered scopes.
        /// </summary>
        private static IList<FunctionalScopeStereotypeConfiguration> GetScopeConfigurationsForStereoType(
            IStereoType stereoType,
            FunctionalScope[] assignedFunctionalScopes,
            IDictionary<long, List<FunctionalScopeStereotypeConfiguration>> assignedStereoTypeConfigurations,
            bool checkStereotypeIsAvailableForCreatingElements,
            out bool stereotypeIsAvailableForCreatingElements)
        {
            // Mutations to the returned list are visible in the map when the entry existed.
            IList<FunctionalScopeStereotypeConfiguration> stereoTypeFunctionalScopesStereoTypeConfigurations =
                assignedStereoTypeConfigurations.TryGetValue(stereoType.Id, out var configurations)
                    ? configurations
                    : new List<FunctionalScopeStereotypeConfiguration>();
            CheckAvailabilityAndCollectMissingStereoTypeConfigurations(stereoType,
                stereoTypeFunctionalScopesStereoTypeConfigurations, assignedFunctionalScopes,
                assignedStereoTypeConfigurations, checkStereotypeIsAvailableForCreatingElements, out stereotypeIsAvailableForCreatingElements);
            return stereoTypeFunctionalScopesStereoTypeConfigurations;
        }

        /// <summary>
        /// Walks up the super chain, appending super rows for the scopes still uncovered, until
        /// every scope is covered or the walk stops. Example: scopes S1–S3, T has S1, its super U
        /// has S2, and U's super V has S3; the list grows to all three and availability is then
        /// read from them.
        /// </summary>
        private static void CheckAvailabilityAndCollectMissingStereoTypeConfigurations(
            IStereoType stereoType,
            IList<FunctionalScopeStereotypeConfiguration> stereoTypeFunctionalScopesStereoTypeConfigurations,
            FunctionalScope[] assignedFunctionalScopes,
            IDictionary<long, List<FunctionalScopeStereotypeConfiguration>> assignedStereoTypeConfigurations,
            bool checkStereotypeIsAvailableForCreatingElements,
            out bool stereotypeIsAvailableForCreatingElements)
        {
            // Reset at each level; only the last level's value reaches the caller.
            stereotypeIsAvailableForCreatingElements = true;
            IList<FunctionalScope> contextScopesWithoutStereoTypeConfigurations =
                GetFunctionalScopesWithoutStereoTypeConfigurations(assignedFunctionalScopes,
                    stereoTypeFunctionalScopesStereoTypeConfigurations);

            // All scopes are covered, so the create-availability mark is taken from the collected
            // rows, when requested, and the walk ends.
            if (contextScopesWithoutStereoTypeConfigurations.Count == 0)
            {
                if (checkStereotypeIsAvailableForCreatingElements)
                {
                    stereotypeIsAvailableForCreatingElements =
                        stereoTypeFunctionalScopesStereoTypeConfigurations.Any(config =>
                            config.StereotypeIsAvailableForCreatingElements);
                }
                return;
            }

            // A stereotype with an ObjectiF type stops the walk, leaving uncovered scopes without
            // rows and availability at true.
            if (!string.IsNullOrWhiteSpace(stereoType.ObjectiFType))
            {
                //stereotype has a special ObjectiFType
                return;
            }

            // The root of the chain also stops the walk with uncovered scopes left.
            IStereoType superStereoType = stereoType.SuperStereotype;
            if (superStereoType == null)
            {
                return;
            }

            // Only super rows for still-uncovered scopes are appended, so a scope never gets a
            // second row from a higher level.
            if (assignedStereoTypeConfigurations.TryGetValue(superStereoType.Id,
                    out List<FunctionalScopeStereotypeConfiguration> superStereoTypeFunctionalScopesStereoTypeConfigurations))
            {
                foreach (FunctionalScopeStereotypeConfiguration scopeStereoTypeConfiguration in
                         superStereoTypeFunctionalScopesStereoTypeConfigurations.Where(s =>
                             contextScopesWithoutStereoTypeConfigurations.Any(fs =>
                                 fs.Id == s.FunctionalScope.Id)))
                {
                    stereoTypeFunctionalScopesStereoTypeConfigurations.Add(scopeStereoTypeConfiguration);
                }
            }

            // Recursion re-evaluates coverage with the grown list against the super stereotype.
            CheckAvailabilityAndCollectMissingStereoTypeConfigurations(superStereoType,
                stereoTypeFunctionalScopesStereoTypeConfigurations, assignedFunctionalScopes,
                assignedStereoTypeConfigurations, checkStereotypeIsAvailableForCreatingElements, out stereotypeIsAvailableForCreatingElements);
        }

        /// <summary>
        /// Returns the scopes that no row in the list refers to. An empty list means all scopes;
        /// equal counts return empty without comparing ids.
        /// </summary>
        private static IList<FunctionalScope> GetFunctionalScopesWithoutStereoTypeConfigurations(
            FunctionalScope[] assignedFunctionalScopes,
            IList<FunctionalScopeStereotypeConfiguration> contextStereoTypeConfigurations)
        {
            // Nothing collected yet, so every assigned scope is still uncovered.
            if (contextStereoTypeConfigurations.Count == 0)
            {
                return assignedFunctionalScopes.ToList();
            }

            //specific FunctionalScopesStereoTypeConfigurations were already found, but with lower priority then no stereotype configuration
            if (contextStereoTypeConfigurations.Count != assignedFunctionalScopes.Length)
            {
                // Compares by scope id, so different instances of the same scope count as covered.
                return assignedFunctionalScopes.Where(p =>
                    contextStereoTypeConfigurations.All(c => c.FunctionalScope.Id != p.Id)).ToList();
            }

            //found configurations are sufficent for all FunctionalScopes
            return new List<FunctionalScope>();
        }

        private static IEnumerable<FunctionalScopeStereotypeConfiguration>
            GetScopeConfigurationsForStereoTypeOrSuperStereoType(
                FunctionalScope[] functionalScopes, IStereoType stereoType, bool queryStereoTypesForCreateOfEntity,
                out bool stereotypeIsAvailableForCreatingElements)
        {
            stereotypeIsAvailableForCreatingElements = true;

            IEnumerable<FunctionalScopeStereotypeConfiguration> assignedStereoTypeConfigurations = functionalScopes
                    .SelectMany(scope => scope.FunctionalScopeStereotypeConfigurations)
                    .Where(config => config.StereoType == stereoType)
                    .ToList();

            //Workaround because of missing FunctionalScope.Restrictions.Eq("FunctionalScopeStereotypeConfigurations", null) aka "IS NULL" HQL criterion
            IList<FunctionalScope> functionalScopesWithoutStereoTypeConfiguration = functionalScopes
                .Where(scope => scope.FunctionalScopeStereotypeConfigurations.All(config => config.StereoType != stereoType)).ToList();

            if (queryStereoTypesForCreateOfEntity && functionalScopesWithoutStereoTypeConfiguration.Count == 0)
            {
                stereotypeIsAvailableForCreatingElements = assignedStereoTypeConfigurations.All(config => config.StereotypeIsAvailableForCreatingElements);
            }

            IEnumerable<FunctionalScopeStereotypeConfiguration> superStereoTypeAssignedStereoTypeConfigurations =
                functionalScopesWithoutStereoTypeConfiguration
                    .SelectMany(scope => scope.FunctionalScopeStereotypeConfigurations)
                    .Where(config => config.StereoType == stereoType.SuperStereotype);

            return assignedStereoTypeConfigurations
                .Concat(superStereoTypeAssignedStereoTypeConfigurations);
        }

        /// <summary>
        /// Lazy iterator: nothing is queried until the result is enumerated. Inline forms are left
        /// out because they do not create elements.
        /// </summary>
        public static IEnumerable<Form> GetAvailableCreateFormsForContext(RiaSession session, object contextElement,
            IElement contextProjectOrOrganization, params Type[] allowedTypes)
        {
            foreach (Form form in GetAvailableFormsForContext(session, contextElement, contextProjectOrOrganization,
                         allowedTypes))
            {
                // Only FormExecutionKind.Inline is filtered; every other kind is yielded.
                if (form.FormExecutionKind != FormExecutionKind.Inline)
                {
                    yield return form;
                }
            }
        }

        /// <summary>
        /// contextElement must not be null, because its runtime type is read.
        /// </summary>
        public static IEnumerable<Form> GetAvailableFormsForContext(RiaSession session, object contextElement,
            IElement contextProjectOrOrganization, params Type[] allowedTypes)
        {
            List<Form> availableForms = new List<Form>();

            // A domain element whose SubtypeName names a known wrapper type also contributes the
            // forms for that wrapper type.
            if (contextElement is IDomainElement domainElement
                && EntityService.TryGetKnownEntityWrapperTypeByFullName(domainElement.SubtypeName,
                    out var wrapperType))
            {
                availableForms.AddRange(GetAvailableFormsForContext(session, wrapperType, contextProjectOrOrganization,
                    allowedTypes));
            }

            // The element's own runtime type is always queried as well.
            availableForms.AddRange(GetAvailableFormsForContext(session, contextElement.GetType(),
                contextProjectOrOrganization, allowedTypes));

            // Distinct removes forms found through both the wrapper and the runtime type.
            return availableForms.Distinct();
        }

        /// <summary>
        /// Finds child item types through subset-attributed collection properties and registered
        /// extension methods of the context type. It keeps forms whose stereotypes are outside the
        /// Artifact and ArtifactRelationship hierarchies, are not named DomainElement, are not
        /// already listed and pass the access scope. At the end it drops relationship hierarchies.
        /// </summary>
        public static IEnumerable<Form> GetAvailableFormsForContext(RiaSession session, Type contextType,
            IElement contextProjectOrOrganization, params Type[] allowedTypes)
        {
            // Wrappers and entities expose children through different subset names and collection
            // types.
            bool contextTypeIsWrapper = typeof(IDomainEntityWrapper).IsAssignableFrom(contextType);
            List<Form> availableForms = new List<Form>();

            IStereoType artifactStereoType = session.GetGlobalStereoTypeByType(typeof(Artifact));
            IStereoType artifactRelationshipStereoType = session.GetGlobalStereoTypeByType(typeof(ArtifactRelationship));

            // Wrappers are matched on DomainElements and ChildDiagramElements, and entities on
            // OwnedElements and Servers.
            List<string> contextProperties = contextTypeIsWrapper
                ? new List<string>
                {
                    "DomainElements",
                    "ChildDiagramElements"
                }
                : new List<string>
                {
                    "OwnedElements",
                    "Servers"
                };
            // Wrappers use IList<T>, entities ReadOnlyCollection<T>; the generic definition must
            // match exactly.
            Type desiredSubsetType = contextTypeIsWrapper
                ? typeof(IList<>)
                : typeof(ReadOnlyCollection<>);

            foreach (var property in contextType.GetProperties())
            {
                // Properties without the subset attribute, non-generic types, other subset names
                // or other collection kinds are skipped.
                var subsetInformation = SubsetsAttribute.GetFromType(property);
                if (subsetInformation == null
                    || !property.PropertyType.IsGenericType
                    || !contextProperties.Contains(subsetInformation.PropertyName)
                    || property.PropertyType.GetGenericTypeDefinition() != desiredSubsetType)
                {
                    continue;
                }

                // The collection's item type selects the forms. Example: ReadOnlyCollection<X>
                // tagged OwnedElements gives X.
                Type subsetContentType = property.PropertyType.GetGenericArguments().First();
                // An empty allowedTypes array means no restriction.
                if (allowedTypes.Any() && !allowedTypes.Contains(subsetContentType))
                {
                    continue;
                }

                foreach (var availableForm in GetAvailableFormsForType(subsetContentType, session,
                             contextProjectOrOrganization))
                {
                    // Hierarchical-id prefixes exclude the Artifact and ArtifactRelationship
                    // subtrees. Dedup is by form Id, and forms must pass the access scope again.
                    if (!availableForm.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(artifactStereoType
                            .HierarchicalSuperStereotypeId)
                        && !availableForm.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(
                            artifactRelationshipStereoType.HierarchicalSuperStereotypeId)
                        && availableForm.ContextStereoType.Name != "DomainElement"
                        && availableForms.All(form => form.Id != availableForm.Id)
                        && IsFormAvailableInFunctionalScopes(session, availableForm, contextProjectOrOrganization))
                    {
                        availableForms.Add(availableForm);
                    }
                }
            }

            // FirstOrDefault on KeyValuePairs yields a default pair whose Value is null when no
            // type matches, hence the null check.
            var extensionMethods =
                EntityService.GetKnownEntityWrapperExtensions().FirstOrDefault((kv => kv.Key == contextType.FullName))
                    .Value;
            if (extensionMethods == null)
            {
                return availableForms;
            }

            // Each extension method can add one more child item type by the same rules.
            foreach (var extensionMethod in extensionMethods)
            {
                Type genericArgumentType;
                if (TryGetChildCollectionTypeToQueryFormsForCreate(extensionMethod, out genericArgumentType,
                        allowedTypes))
                {
                    foreach (var availableForm in GetAvailableFormsForType(genericArgumentType, session,
                                 contextProjectOrOrganization))
                    {
                        if (!availableForm.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(artifactStereoType
                                .HierarchicalSuperStereotypeId)
                            && !availableForm.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(
                                artifactRelationshipStereoType.HierarchicalSuperStereotypeId)
                            && availableForm.ContextStereoType.Name != "DomainElement"
                            && availableForms.All(form => form.Id != availableForm.Id)
                            && IsFormAvailableInFunctionalScopes(session, availableForm, contextProjectOrOrganization))
                        {
                            availableForms.Add(availableForm);
                        }
                    }
                }
            }

            // Deferred filter: each form's stereotype hierarchy string is built when enumerated,
            // and forms whose hierarchy ends with a supported relationship hierarchy are dropped.
            return availableForms.Where(form =>
                    !CoreViewDatas.Constants.FormStereoTypeFilters.SupportedRelationshipStereoTypeHierarchies.Any(hierarchy =>
                        form.ContextStereoType.GetStereoTypeHierarchy(session).EndsWith(hierarchy)));
        }

        /// <summary>
        /// Returns the item type of an extension method's return type when it is tagged
        /// ChildDiagramElements or DomainElements and passes allowedTypes.
        /// </summary>
        private static bool TryGetChildCollectionTypeToQueryFormsForCreate(
            System.Reflection.MethodInfo extensionMethod,
            out Type genericArgumentType,
            Type[] allowedTypes)
        {
            genericArgumentType = null;
            // A method without the attribute gives null and is rejected by the name check.
            string subsetTypeName = SubsetsAttribute.GetFromType(extensionMethod)?.PropertyName;
            if (subsetTypeName != "ChildDiagramElements" && subsetTypeName != "DomainElements")
            {
                return false;
            }

            // IsAssignableFrom between open generic definitions matches IList<> itself, not
            // List<>, so only methods declared to return IList<T> pass.
            if (!extensionMethod.ReturnType.IsGenericType
                || !typeof(IList<>).IsAssignableFrom(extensionMethod.ReturnType.GetGenericTypeDefinition()))
            {
                return false;
            }

            genericArgumentType = extensionMethod.ReturnType.GetGenericArguments().First();
            if (genericArgumentType == null)
            {
                return false;
            }

            // Empty allowedTypes accepts every item type.
            if (allowedTypes.Any() && !allowedTypes.Contains(genericArgumentType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps a type to its stereotype by full name and returns that stereotype hierarchy's forms
        /// that the access scope allows.
        /// </summary>
        public static IList<Form> GetAvailableFormsForType(Type contextType, RiaSession session,
            IElement contextProjectOrOrganization)
        {
            //This should not happen but for our test project their are 3 Artifacts which have the IDomainElement as StereoType.
            if (contextType == typeof(Artifact) || contextType == typeof(IDomainElement))
            {
                return new List<Form>();
            }

            // && binds tighter than ||, so this reads: (not IElement and not a wrapper) or no
            // session or no context.
            if (!typeof(IElement).IsAssignableFrom(contextType) &&
                typeof(IDomainEntityWrapper).IsAssignableFrom(contextType) == false
                || session == null
                || contextProjectOrOrganization == null)
            {
                return new List<Form>();
            }

            // Types without a stereotype for their full name have no forms.
            if (!IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, contextType.FullName,
                    out IStereoType stereoType))
            {
                return new List<Form>();
            }

            // The stereotype extension gathers the forms for the whole stereotype hierarchy within
            // the given context.
            IEnumerable<Form> stereoTypeForms =
                stereoType.GetAvailableFormsForStereoTypeHierarchy(session, contextProjectOrOrganization);
            return stereoTypeForms
                .Where(form => IsFormAvailableInFunctionalScopes(session, form, contextProjectOrOrganization))
                .ToList();
        }

        /// <summary>
        /// Asks the stereotype access scope, when one is configured, for the user's access kind on
        /// the form's stereotype in this context. context must not be null.
        /// </summary>
        private static bool IsFormAvailableInFunctionalScopes(RiaSession session, Form form,
            IElement context)
        {
            // A missing access scope or a null answer falls back to the default hierarchy access
            // info.
            AccessKind effectiveAccessKinds
                = Ixtevo.RiaFramework.RiaServices.AccessScope.AccessScope.StereoTypeAccessScope?.GetAccessKind(
                    contextId: context.Id,
                    principalId: session.SessionInfo.UserId,
                    resourceId: form.ContextStereoType.Id.ToString())
                  ?? StereoTypeAccessInfo.DefaultHierarchyAccessInfo;

            // None is treated as no restriction; otherwise Create must be present. Example: Read
            // gives false, Read|Create gives true.
            return effectiveAccessKinds == AccessKind.None || effectiveAccessKinds.HasFlag(AccessKind.Create);
        }
    }
}
