/*
 * Gathers the properties a query can use for an entity type. User-defined property types come from
 * the type's global stereotype and related context stereotypes, and are merged into one list.
 * Built-in properties are the public CLR properties, filtered by attributes, entity kinds and the
 * NHibernate column mapping. GetPropertyName gives one name for reflection properties, property
 * types, calculated properties and collection properties. FilterResultProperties and
 * AllFilterPropertiesFound use that name to match a set of requested names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Classic;
using NHibernate.Persister.Entity;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices.Extensions
{
    internal static class QueryPropertyExtensions
    {
        /// <summary>
        /// Collects the global stereotype's own property types first, then those of all its
        /// sub-stereotypes for the context. A non-empty multiProjectContextIds set is used in place
        /// of queryContext.
        /// </summary>
        internal static IEnumerable<IPropertyType> GetUserDefinedProperties(this Type type, RiaSession session, IElement queryContext, HashSet<long> multiProjectContextIds)
        { 
            var propertyTypes = new List<IPropertyType>();

            IStereoType stereoType = null;
            // Any exception from the lookup is treated like a missing stereotype, so the method
            // returns an empty list.
            try { stereoType = session.GetGlobalStereoTypeByType(type); } catch (Exception) { }
            if (stereoType != null)
            {
                // A null or empty id set falls back to the single queryContext element.
                if (multiProjectContextIds is {Count: > 0})
                {
                    // Added before the sub-stereotypes, so these win any name clash under
                    // AddPropertyTypes' first-wins rule.
                    AddPropertyTypes(stereoType.GetPropertyTypes(multiProjectContextIds), propertyTypes);
                    AddPropertyTypes(stereoType.GetAllSubStereoTypesForContext(session, multiProjectContextIds)
                        .SelectMany(stereo => stereo.GetContextPropertyTypes(multiProjectContextIds)), propertyTypes);
                }
                else
                {
                    AddPropertyTypes(stereoType.GetPropertyTypes(queryContext), propertyTypes);
                    AddPropertyTypes(stereoType.GetAllSubStereoTypesForContext(session, queryContext)
                        .SelectMany(stereo => stereo.GetContextPropertyTypes(queryContext)), propertyTypes);
                }
            }

            return propertyTypes;
        }

        /// <summary>
        /// Starts from a given context stereotype. It takes that stereotype's parents inside the
        /// type's global stereotype subtree, then the context stereotype, then its sub-stereotypes,
        /// all merged first-wins by name. A failed or empty global lookup returns an empty list.
        /// </summary>
        internal static IEnumerable<IPropertyType> GetUserDefinedProperties(this Type type, RiaSession session, IStereoType contextStereoType, IElement queryContext, 
            HashSet<long> multiProjectContextIds)
        { 
            var propertyTypes = new List<IPropertyType>();
            IStereoType defaultStereoType = null;
            try { defaultStereoType = session.GetGlobalStereoTypeByType(type); } catch (Exception) { }

            if (defaultStereoType == null)
                return propertyTypes;

            // A parent is kept when its hierarchical id starts with the global stereotype's id.
            // Sorting by that id puts an id before the longer ids that extend it, so ancestors are
            // read before their descendants.
            var conStereoTypes = contextStereoType
                .GetParentStereoTypes(session).Where(st => st.HierarchicalSuperStereotypeId.StartsWith(defaultStereoType.HierarchicalSuperStereotypeId)).OrderBy(st => st.HierarchicalSuperStereotypeId).ToList();
            // Appended last among the parents, so a parent's property of the same name takes
            // precedence over the context stereotype's own.
            conStereoTypes.Add(contextStereoType);

            if (multiProjectContextIds is {Count: > 0})
            {
                AddPropertyTypes(conStereoTypes.SelectMany(stereo => 
                    stereo.GetContextPropertyTypes(multiProjectContextIds)), propertyTypes);
                AddPropertyTypes(contextStereoType.GetAllSubStereoTypesForContext(session, multiProjectContextIds)
                    .SelectMany(stereo =>
                        stereo.GetContextPropertyTypes(multiProjectContextIds)), propertyTypes);
            }
            else
            {
                AddPropertyTypes(conStereoTypes.SelectMany(stereo => 
                    stereo.GetContextPropertyTypes(queryContext)), propertyTypes);
                AddPropertyTypes(contextStereoType.GetAllSubStereoTypesForContext(session, queryContext)
                    .SelectMany(stereo =>
                        stereo.GetContextPropertyTypes(queryContext)), propertyTypes);
            }

            return propertyTypes;
        }

        /// <summary>
        /// Lazily yields properties whose GetPropertyName result is in the set, and a null set
        /// passes everything. The source is read only when the result is enumerated.
        /// </summary>
        internal static IEnumerable<object> FilterResultProperties(this IEnumerable<object> properties, HashSet<string> filterPropertyNames)
        {
            foreach (var property in properties)
            {
                if (filterPropertyNames == null || filterPropertyNames.Contains(property.GetPropertyName()))
                    yield return property;
            }
        }

        /// <summary>
        /// Appends to the shared list, skipping a null source, any name already in the list and any
        /// unsupported kind. The name check scans the whole list for each candidate.
        /// </summary>
        private static void AddPropertyTypes(this IEnumerable<IPropertyType> contextPropertyTypes,
            List<IPropertyType> propertyTypes)
        {
            if (contextPropertyTypes == null)
                return;

            foreach (var propertyType in contextPropertyTypes)
            {
                if (propertyTypes.Any(pt => pt.Name == propertyType.Name))
                    continue;

                // Only the kinds listed here are kept, and any other PropertyTypeType is dropped.
                if (propertyType.Type != PropertyTypeType.PTT_ENUMPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_BOOLEANPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_DATEPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_DATETIMEPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_NUMERICPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_DOUBLEPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_OBJECTPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_INTPROPERTY &&
                    propertyType.Type != PropertyTypeType.PTT_STRINGPROPERTY &&
                    propertyType.Type != PropertyTypeType.FloatString &&
                    propertyType.Type != PropertyTypeType.PTT_LINKPROPERTY) 
                    continue;
                
                propertyTypes.Add(propertyType);
            }
        }

        /// <summary>
        /// Returns null for any object that is none of the four handled property representations,
        /// including null, because every as cast then yields null.
        /// </summary>
        internal static string GetPropertyName(this object property)
        {
            var propertyInfo = property as PropertyInfo;
            if(propertyInfo != null)
                return propertyInfo.Name;

            var propertyType = property as IPropertyType;
            if (propertyType != null)
                return propertyType.Name;

            var calculatedProperty = property as ICalculatedQueryProperty;
            if (calculatedProperty != null)
                return calculatedProperty.PropertyName;

            var collectionProperty = property as ICollectionQueryProperty;
            if (collectionProperty != null)
                return collectionProperty.CollectionName;

            return null;
        }

        /// <summary>
        /// A null set gives false, while an empty set gives true because All over no names is true.
        /// properties is enumerated again for each requested name, so a lazy source is re-run each
        /// time.
        /// </summary>
        internal static bool AllFilterPropertiesFound(this IEnumerable<object> properties, HashSet<string> filterPropertyNames)
        {
            if(filterPropertyNames == null)
                return false;

            return filterPropertyNames.All(propertyName => 
                properties.Any( p => p.GetPropertyName() == propertyName));
        }

        /// <summary>
        /// A wrapper type is swapped for its wrapped entity type, but only when that type is
        /// IDomainElement or IDomainDependency. Any other wrapper yields no properties.
        /// </summary>
        internal static IEnumerable<PropertyInfo> GetBuildInPropertyInfos(this Type type, RiaSession session)
        {
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(type))
            {
                var wrapperAttribute = DomainEntityWrapperAttribute.GetFromType(type);
                if (wrapperAttribute.EntityType != typeof(IDomainElement) &&
                    wrapperAttribute.EntityType != typeof(IDomainDependency))
                    yield break;
                type = wrapperAttribute.EntityType;
            }

            // Unit properties and this fixed list of identifier names are excluded before the
            // queryability check.
            var unitProperties = RelatedUnitAttribute.GetUnitPropertiesFromType(type);
            var hiddenProperties = new List<string> {"Cuid", "Ouid", "EntityTypeName", "SubtypeName", "HierarchicalOwnerId" };
            
            foreach (var propertyInfo in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (unitProperties.Contains(propertyInfo.Name) || hiddenProperties.Contains(propertyInfo.Name) ||
                    !IsQueryableProperty(session.GetNHibernateSession().SessionFactory, type, propertyInfo)) 
                    continue;

                yield return propertyInfo;
            }
        }

        /// <summary>
        /// Rejects a property if its restriction attribute says NoAccess, or if its type is a
        /// lifecycle entity or an entity wrapper. It also rejects the single generic argument of a
        /// generic enumerable of those kinds. For a lifecycle declaring type, the property must
        /// also map to a column.
        /// </summary>
        private static bool IsQueryableProperty(ISessionFactory sessionFactory, Type type, PropertyInfo propertyInfo)
        {
            var propertyAttribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            if (propertyAttribute != null && propertyAttribute.QueryAccessRestrictionKind ==
                QueryAccessRestrictionKind.NoAccess)
                return false;

            if (typeof(ILifecycle).IsAssignableFrom(propertyInfo.PropertyType) ||
                typeof(IDomainEntityWrapper).IsAssignableFrom(propertyInfo.PropertyType))
                return false;
            
            // A generic enumerable with more than one type argument is rejected outright: for
            // example, a Dictionary<K,V> property has two arguments. A string passes this check
            // because it is not generic.
            if (typeof(IEnumerable).IsAssignableFrom(propertyInfo.PropertyType) &&
                propertyInfo.PropertyType.IsGenericType)
            {
                var genericTypes = propertyInfo.PropertyType.GetGenericArguments();
                if (genericTypes.Length != 1 ||
                    typeof(ILifecycle).IsAssignableFrom(genericTypes[0]) ||
                    typeof(IDomainEntityWrapper).IsAssignableFrom(genericTypes[0]))
                    return false;
            }

            // A property the persister does not know, or whose first column name is missing or
            // empty, is treated as not queryable.
            if (typeof(ILifecycle).IsAssignableFrom(type) &&
                string.IsNullOrEmpty(TryGetPropertyColumnNames((AbstractEntityPersister)
                        sessionFactory.GetClassMetadata(type), propertyInfo.Name)
                    .FirstOrDefault()))
                return false;
            
            return true;
        }

        /// <summary>
        /// Any exception from the persister becomes an empty array, which the caller reads as an
        /// unmapped property.
        /// </summary>
        private static string[] TryGetPropertyColumnNames(AbstractEntityPersister abstractEntityPersister,
            string propertyName)
        {
            try
            {
                return abstractEntityPersister.GetPropertyColumnNames(propertyName);
            }
            catch
            {
                return new string[]{};
            }
        }
    }
}
