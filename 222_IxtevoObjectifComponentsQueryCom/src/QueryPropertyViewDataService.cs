/*
 * Lists the properties a query can use on a context element type and turns each such property
 * object into a QueryPropertyViewData. The two public GetAvailableQueryProperties overloads
 * resolve a type from the query type's context element name or the join's target element name.
 * They then call GetAvailableProperties, which collects candidates in stages: reflected built-in
 * properties, wrapper instance properties, user-defined properties, calculated properties and
 * relationship collections. It stops early once every requested filter name has been found.
 * CopyFromEntity maps one candidate by branching on whether it is an IPropertyType, PropertyInfo,
 * ICalculatedQueryProperty or ICollectionQueryProperty, and GetJoinDeclaringType separately finds
 * which class declares a join's navigation property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices.Extensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// View data service for query property view data
    /// </summary>
    public class QueryPropertyViewDataService : EntityViewDataServiceBase<QueryPropertyViewData, object> //null not as parent entity query property belongs to querytype but may have quertyjoin as parent
    {
        /// <summary>
        /// Copies the content of source entity to target view data
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData"></param>
        /// <param name="parentEntity"></param>
        /// <param name="sourceEntity"></param>
        /// <param name="entityType"></param>
        /// <param name="depth"></param>
        /// <param name="filter"></param>
        protected override void CopyFromEntity(RiaSession session, QueryPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The branches are tested in order, so an object that implements more than one of
            // these types is mapped by the first match. Any other type falls through to the
            // exception at the end.
            if (sourceEntity is IPropertyType)
            {
                var property = (IPropertyType)sourceEntity;
                // User-defined properties get no DeclaringTypeFullName, unlike the other three
                // branches.
                resultViewData.PropertyKind = QueryPropertyKind.USER_DEFINED_PROPERTY;
                resultViewData.PropertyName = property.Name;
                resultViewData.PropertyType = property.Type.ToString();
                resultViewData.PropertyDescription = property.Description;
                // The target type name is filled only for string properties that have an accepted
                // stereotype; in every other case it keeps the view data's existing value.
                if (property.Type == PropertyTypeType.PTT_STRINGPROPERTY && property.AcceptedStereoType != null)
                    resultViewData.GenericPropertyTargetTypeFullName = property.AcceptedStereoType.GetObjectifType();
                resultViewData.PropertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(property);
                if (resultViewData.PropertyTypeKind == PropertyTypeKind.Enum)
                {
                    // The cast relies on the Enum kind implying an IEnumPropertyType. Names follow
                    // Position, so values named C, A, B with positions 2, 0, 1 give the list A, B,
                    // C.
                    resultViewData.AcceptedValues = ((IEnumPropertyType)property).Values.OrderBy(v => v.Position).Select(v => v.Name).ToList();
                }
                else
                {
                    // Non-enum properties get an empty list rather than null, so consumers can
                    // enumerate AcceptedValues without a null check.
                    resultViewData.AcceptedValues = new List<string>();
                }
            }
            else if (sourceEntity is PropertyInfo)
            {
                var propertyInfo = (PropertyInfo)sourceEntity;
                resultViewData.PropertyName = propertyInfo.Name;
                resultViewData.DeclaringTypeFullName = GetTypeAsString(propertyInfo.DeclaringType);
                resultViewData.PropertyType = GetTypeAsString(propertyInfo.PropertyType);
                // The kind depends on the declaring class. Properties declared on a class
                // implementing IDomainEntityWrapper are domain element properties; everything
                // else, including properties declared on plain entities, counts as built-in.
                resultViewData.PropertyKind = typeof(IDomainEntityWrapper).IsAssignableFrom(propertyInfo.DeclaringType) ? QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY : QueryPropertyKind.BUILD_IN_PROPERTY;
                resultViewData.PropertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(propertyInfo);
                if (resultViewData.PropertyTypeKind == PropertyTypeKind.Enum)
                {
                    // Accepted values are the value side of the dictionary EnumUtils builds for
                    // the property's enum type, in that dictionary's order.
                    resultViewData.AcceptedValues = EnumUtils.EnumToDictionary(propertyInfo.PropertyType).Values.ToList();
                }
                else
                {
                    resultViewData.AcceptedValues = new List<string>();
                }
            }
            else if (sourceEntity is ICalculatedQueryProperty)
            {
                var property = (ICalculatedQueryProperty)sourceEntity;

                resultViewData.PropertyName = property.PropertyName;
                resultViewData.DeclaringTypeFullName = property.ContextType.FullName;
                resultViewData.PropertyType = property.PropertyType.FullName;
                // A missing target type becomes an empty string rather than null.
                resultViewData.GenericPropertyTargetTypeFullName = property.GenericPropertyTargetType != null ? property.GenericPropertyTargetType.FullName : string.Empty;

                resultViewData.PropertyKind = QueryPropertyKind.CALCULATED_PROPERTY;
                resultViewData.PropertyTypeKind = property.PropertyTypeKind;

                // This branch also fills values for Enumflag and CountedEnumflag, while the
                // user-defined and reflected branches fill them for Enum only.
                if (resultViewData.PropertyTypeKind == PropertyTypeKind.Enum || resultViewData.PropertyTypeKind == PropertyTypeKind.Enumflag || resultViewData.PropertyTypeKind == PropertyTypeKind.CountedEnumflag)
                {
                    resultViewData.AcceptedValues = property.EnumValues.Values.ToList();
                }
                else
                {
                    resultViewData.AcceptedValues = new List<string>();
                }
            }
            else if (sourceEntity is ICollectionQueryProperty)
            {
                var property = (ICollectionQueryProperty)sourceEntity;

                resultViewData.PropertyName = property.CollectionName;
                resultViewData.DeclaringTypeFullName = property.ContextType.FullName;
                // The literal matches the string GetTypeAsString returns for entity collections,
                // so reflected collections and relationship collections report the same type name.
                resultViewData.PropertyType = "Collection";
                resultViewData.GenericPropertyTargetTypeFullName = property.GenericPropertyTargetType != null ? property.GenericPropertyTargetType.FullName : string.Empty;

                resultViewData.PropertyKind = QueryPropertyKind.COLLECTION_PROPERTY;
                resultViewData.PropertyTypeKind = PropertyTypeKind.Unknown;
                resultViewData.AcceptedValues = new List<string>();
            }
            else
            {
                // Reaching this line means the source object is none of the four supported kinds,
                // and the mapping fails with a plain Exception.
                throw new Exception("PropertyType - type is not supported.");
            }
        }





        /// <summary>
        /// Gets object list of available query properties that can be used when defining query element
        /// </summary>
        /// <param name="session"></param>
        /// <param name="queryType"></param>
        /// <param name="filterPropertyNames"></param>
        /// <returns></returns>
        public static IEnumerable<object> GetAvailableQueryProperties(RiaSession session, QueryType queryType, HashSet<string> filterPropertyNames = null)
        {
            // A null query type or an empty context name gives an empty list. A name that
            // EntityService cannot resolve gives an empty list too.
            if (queryType != null && !string.IsNullOrEmpty(queryType.ContextElementFullName))
            {
                Type entityOrEntityWrapperType;
                if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryType.ContextElementFullName, out entityOrEntityWrapperType))
                {
                    return new List<object>();
                }

                // The query type's own stereotype is passed along; when it is null, user-defined
                // properties are looked up without a stereotype restriction.
                return GetAvailableProperties(session,queryType.GetElementContext(session), entityOrEntityWrapperType, queryType.ContextStereoType, filterPropertyNames);
            }

            return new List<object>();
        }



        /// <summary>
        /// Returns true if declaring type of join has been found otherwise false
        /// </summary>
        /// <param name="join"></param>
        /// <param name="declaringType"></param>
        /// <returns></returns>
        internal static bool TryGetJoinDeclaringType(QueryJoin join, out string declaringType)
        {
            // A null or whitespace result from GetJoinDeclaringType counts as not found.
            declaringType = GetJoinDeclaringType(join);

            return !string.IsNullOrWhiteSpace(declaringType);
        }

        /// <summary>
        /// Gets declaring type as string
        /// </summary>
        /// <param name="join"></param>
        /// <returns></returns>
        public static string GetJoinDeclaringType(QueryJoin join)
        {
            string contextElementFullName = null;

            // A nested join takes its context from the parent join's target element, and a
            // top-level join takes it from its query type. A join with neither gives null.
            if (join.Parent != null)
            {
                contextElementFullName = join.Parent.TargetElementFullName;
            }
            else if (join.QueryType != null)
            {
                contextElementFullName = join.QueryType.ContextElementFullName;
            }

            Type entityOrEntityWrapperType;

            if (contextElementFullName == null || !EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextElementFullName, out entityOrEntityWrapperType))
            {
                return null;
            }

            Type entityType = null;
            Type entityWrapperType = null;

            // A wrapper is handled only when its DomainEntityWrapper attribute names
            // IDomainElement or IDomainDependency as the entity type. Any other wrapper returns
            // null.
            if (typeof(AbstractDomainEntityWrapper).IsAssignableFrom(entityOrEntityWrapperType))
            {
                entityWrapperType = entityOrEntityWrapperType;

                DomainEntityWrapperAttribute entityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(entityWrapperType);

                if (entityWrapperAttribute.EntityType == typeof(IDomainElement))
                    entityType = typeof(IDomainElement);
                else if (entityWrapperAttribute.EntityType == typeof(IDomainDependency))
                    entityType = typeof(IDomainDependency);

                if (entityType == null)
                    return null;
            }
            else if (typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(entityOrEntityWrapperType))
            {
                entityType = entityOrEntityWrapperType;
            }

            if (entityType == null)
                return null;

            // The entity type is searched first and the wrapper second. A navigation property that
            // exists only on the wrapper class is therefore still found, and its declaring type is
            // then reported.
            PropertyInfo navigationProperty = GetNavigationProperty(entityType, join.NavigationProperty);
            if (navigationProperty == null && entityWrapperType != null)
            {
                navigationProperty = GetNavigationProperty(entityWrapperType, join.NavigationProperty);
            }

            if (navigationProperty != null && navigationProperty.DeclaringType != null)
            {
                // DeclaringType is the class that declares the property, which can be a base class
                // of the type that was searched.
                return navigationProperty.DeclaringType.FullName;
            }

            return null;
        }

        /// <summary>
        /// Gets navigation property info
        /// </summary>
        /// <param name="type"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static PropertyInfo GetNavigationProperty(Type type, string propertyName)
        {
            // GetProperties() without flags returns public instance and static properties, and the
            // name comparison is case-sensitive.
            PropertyInfo property = type.GetProperties().FirstOrDefault(pi => pi.Name == propertyName);

            if (property == null)
                return null;

            // A matching name only counts as a navigation property when its type is a domain
            // entity wrapper or an NHibernate lifecycle entity. For example, a string property
            // with the requested name returns null.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(property.PropertyType) || typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(property.PropertyType))
                return property;

            return null;
        }


        /// <summary>
        /// Method for getting the list of available query properties
        /// </summary>
        /// <param name="session"></param>
        /// <param name="queryJoin"></param>
        /// <param name="filterPropertyNames"></param>
        /// <returns></returns>
        public static IEnumerable<object> GetAvailableQueryProperties(RiaSession session, QueryJoin queryJoin, HashSet<string> filterPropertyNames = null)
        {
            // Same flow as the query type overload, but based on the join's target element and the
            // join's own element context and stereotype.
            if (queryJoin != null && !string.IsNullOrEmpty(queryJoin.TargetElementFullName))
            {
                Type entityOrEntityWrapperType;
                if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryJoin.TargetElementFullName, out entityOrEntityWrapperType))
                {
                    return new List<object>();
                }

                return GetAvailableProperties(session, queryJoin.GetElementContext(session), entityOrEntityWrapperType, queryJoin.ContextStereoType, filterPropertyNames);
            }

            return new List<object>();
        }

        /// <summary>
        /// Results from each stage are appended to one list, and after each stage
        /// AllFilterPropertiesFound decides whether to stop. Earlier sources therefore win: if
        /// built-in properties already satisfy every filter name, user-defined, calculated and
        /// collection properties are never queried.
        /// </summary>
        private static IEnumerable<object> GetAvailableProperties(RiaSession session, IElement queryContext, Type contextType, IStereoType contextStereoType, HashSet<string> filterPropertyNames)
        {
            // 1) Try to find from build-in properties
            List<object> properties = new List<object>();
            properties.AddRange(contextType.GetBuildInPropertyInfos(session).FilterResultProperties(filterPropertyNames));
            if (properties.AllFilterPropertiesFound(filterPropertyNames))
            {
                return properties;
            }

            //2) Try to find wrapper instance property
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                properties.AddRange(GetEntityWrapperInstancePropertyInfos(contextType).FilterResultProperties(filterPropertyNames));
                if (properties.AllFilterPropertiesFound(filterPropertyNames))
                {
                    return properties;
                }
            }

            //3) Try to find user defined properties
            HashSet<long> organizationIds = null;
            // Only an organization context collects the IDs of the organization and its projects
            // for the user-defined lookup. For any other context the set stays null.
            if (queryContext is Organization)
            {
                organizationIds = new HashSet<long>(((Organization)queryContext).GetOrganizationAndProjectIds());
            }

            // With a stereotype present, the overload that takes it is used; otherwise only the
            // type, context and organization IDs select the user-defined properties.
            var userDefinedEntityProperties = (contextStereoType == null) ? contextType.GetUserDefinedProperties(session, queryContext, organizationIds) :
                                                                            contextType.GetUserDefinedProperties(session, contextStereoType, queryContext, organizationIds);

            properties.AddRange(userDefinedEntityProperties.FilterResultProperties(filterPropertyNames));
            if (properties.AllFilterPropertiesFound(filterPropertyNames))
            {
                return properties;
            }

            //4) Try to find object calculated query properties
            properties.AddRange(CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(contextType).FilterResultProperties(filterPropertyNames));
            if (properties.AllFilterPropertiesFound(filterPropertyNames))
            {
                return properties;
            }

            // No organization filtering needed when retrieving the collections
            if (organizationIds == null || !organizationIds.Any())
            {
                // Collections are skipped for an organization context that produced at least one
                // ID. Otherwise they are appended as the last stage, with no further check on the
                // filter names.
                properties.AddRange(
                    GetCollectionQueryProperties(session, contextType, contextStereoType, queryContext).FilterResultProperties(filterPropertyNames));
            }

            return properties;
        }

        /// <summary>
        /// Method for getting the list of entity wrapper's instance's properties
        /// </summary>
        /// <param name="entityWrapperType"></param>
        /// <returns></returns>
        private static IEnumerable<PropertyInfo> GetEntityWrapperInstancePropertyInfos(Type entityWrapperType)
        {
            // As an iterator, this check runs only when the result is first enumerated; a type
            // that is not a wrapper yields nothing.
            if (!typeof(IDomainEntityWrapper).IsAssignableFrom(entityWrapperType))
            {
                yield break;
            }

            IList<PropertyInfo> allowedProperties = new List<PropertyInfo>();
            foreach (PropertyInfo propertyInfo in entityWrapperType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var entityElementPropertyAttributes = propertyInfo.GetCustomAttributes(typeof(DomainElementPropertyAttribute), false).OfType<DomainElementPropertyAttribute>().ToList();
                // A property qualifies only with exactly one DomainElementPropertyAttribute
                // declared directly on it and no ReferenceType. Properties with none or several
                // such attributes are dropped.
                if (entityElementPropertyAttributes.Count == 1 && entityElementPropertyAttributes[0].ReferenceType == null)
                {
                    allowedProperties.Add(propertyInfo);
                }
            }

            // Names of properties that RelatedUnitAttribute marks as unit properties are excluded
            // in the loop below.
            IEnumerable<string> unitProperties = RelatedUnitAttribute.GetUnitPropertiesFromType(entityWrapperType);

            foreach (PropertyInfo property in allowedProperties)
            {
                QueryAccessRestrictionAttribute restriction = QueryAccessRestrictionAttribute.GetFromType(property);
                // Only the NoAccess restriction hides a property; a property with no restriction
                // attribute or another restriction kind is yielded.
                if (restriction != null && restriction.QueryAccessRestrictionKind == QueryAccessRestrictionKind.NoAccess) // Property is not available via query
                {
                    continue;
                }

                // This is a LINQ Contains over the unit property sequence, evaluated once for each
                // allowed property.
                if (unitProperties.Contains(property.Name))
                {
                    continue;
                }

                yield return property;
            }
        }

        /// <summary>
        /// Method for getting the query property's type info as string
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static string GetTypeAsString(Type type)
        {
            // Generic collections of entities or wrappers become "Collection". For example,
            // IList<T> with a lifecycle entity T gives "Collection", while string, which is
            // IEnumerable but has no generic arguments, falls through and gives "String".
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                Type[] collectionTypeArguments = type.GetGenericArguments();
                if (collectionTypeArguments.Length == 1)
                {
                    if (typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(collectionTypeArguments[0]) ||
                        typeof(IDomainEntityWrapper).IsAssignableFrom(collectionTypeArguments[0]))
                    {
                        return "Collection";
                    }
                }
            }

            // Entities, wrappers and enums keep their full names so they can be resolved later;
            // any other type, such as System.DateTime, gives only its short name, "DateTime".
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(type) ||
                typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(type) ||
                typeof(Enum).IsAssignableFrom(type))
            {
                return type.FullName;
            }

            return type.Name;
        }


        /// <summary>
        /// Gets the response of attached collections
        /// </summary>
        /// <param name="session"></param>
        /// <param name="type">Type of entity for collections</param>
        /// <param name="contextStereoType"></param>
        /// <param name="queryContext"></param>
        /// <returns></returns>
        private static IEnumerable<ICollectionQueryProperty> GetCollectionQueryProperties(RiaSession session, 
            Type type, 
            IStereoType contextStereoType, 
            IElement queryContext)
        {
            
            // Without a context stereotype, the global stereotype for the type is used. A failed
            // lookup is swallowed and leaves the value null, so no collections are produced.
            IStereoType defaultStereoType = contextStereoType;
            if (defaultStereoType == null)
            {
                try
                {
                    defaultStereoType = session.GetGlobalStereoTypeByType(type);
                }
                catch (Exception)
                {
                    // Do nothing
                }
            }

            // There are two passes, first over relationship stereotypes where this stereotype is
            // the source and then where it is the target. Each accepted relationship yields one
            // collection named after the relationship stereotype, and a stereotype present in both
            // lists is yielded once per list.
            if (defaultStereoType != null)
            {
                IEnumerable<IStereoType> rshipSourceStereoTypes = defaultStereoType.RshipSourceStereoTypes;
                foreach (IStereoType stereoType in rshipSourceStereoTypes)
                {
                    // Relationship stereotypes owned by a project or organization other than the
                    // query context are left out.
                    if (IsValidStereoTypeInContext(stereoType, queryContext))
                    {
                        var queryCollection = new CollectionQueryProperty
                        {
                            CollectionName = stereoType.Name,
                            ContextStereoType = defaultStereoType,
                            ContextType = type,
                            RshipStereoType = stereoType,
                            RshipType = typeof(ArtifactRelationship),
                            GenericPropertyTargetType = stereoType.RshipSourceStereoType.GetObjectifTypeType()
                        };

                        yield return queryCollection;
                    }
                }

                IEnumerable<IStereoType> rshipTargetStereoTypes = defaultStereoType.RshipTargetStereoTypes;
                foreach (IStereoType stereoType in rshipTargetStereoTypes)
                {
                    if (IsValidStereoTypeInContext(stereoType, queryContext))
                    {                        
                        var queryCollection = new CollectionQueryProperty
                        {
                            CollectionName = stereoType.Name,
                            ContextStereoType = defaultStereoType,
                            ContextType = type,
                            RshipStereoType = stereoType,
                            RshipType = typeof(ArtifactRelationship),
                            GenericPropertyTargetType = stereoType.RshipTargetStereotype.GetObjectifTypeType()
                        };

                        yield return queryCollection;                        
                    }
                }
            }
        }

        /// <summary>
        /// A stereotype is valid when it has no owning project or organization, or when that owner
        /// is the query context itself. For example, a stereotype owned by project P is invalid in
        /// a query whose context is organization O.
        /// </summary>
        private static bool IsValidStereoTypeInContext(IStereoType stereoType, IElement queryContext)
        {
            if (stereoType.ParentAsProject != null && stereoType.ParentAsProject != queryContext)
            {
                return false;
            }

            if (stereoType.ParentAsOrganization != null && stereoType.ParentAsOrganization != queryContext)
            {
                return false;
            }

            return true;
        }
    }
}
