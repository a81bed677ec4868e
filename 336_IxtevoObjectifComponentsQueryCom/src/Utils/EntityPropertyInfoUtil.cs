/*
 * Works out how a hierarchical query property is shown: it finds or builds the
 * EntityPropertyInfoCollector for the property's context type, looks the property up by name, and
 * from that derives its PropertyTypeKind and whether a stereotype icon may be shown. Collectors
 * are built from a type full name that may carry a stereotype suffix, plus a stereotype that is
 * given, looked up by name in the session context, or found globally. Collectors are reused
 * through caller-owned dictionaries keyed by join id or by type and stereotype id, and global
 * stereotypes through an optional cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using HierarchicalQueryExtension = Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions.HierarchicalQueryExtension;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils
{
    /// <summary>
    /// Contains functionality related to EntityPropertyInfo instances based on <see cref="HierarchicalQueryProperty"/> information.
    /// </summary>
    internal static class EntityPropertyInfoUtil
    {
        /// <summary>
        /// Determines the <see cref="PropertyTypeKind"/> of a <see cref="HierarchicalQueryProperty"/>.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextProjectOrOrganization"></param>
        /// <param name="property"></param>
        /// <param name="queryPropertyInfoCollector"></param>
        /// <param name="propertyInfoCollectorsByJoinId"></param>
        /// <param name="stereoTypeCache"></param>
        /// <param name="forbiddenEntityTypes"></param>
        /// <returns></returns>
        public static PropertyTypeKind GetPropertyTypeKindForQueryProperty(RiaSession session,
                                                                           IElement contextProjectOrOrganization,
                                                                           HierarchicalQueryProperty property,
                                                                           EntityPropertyInfoCollector queryPropertyInfoCollector,
                                                                           Dictionary<long, EntityPropertyInfoCollector> propertyInfoCollectorsByJoinId,
                                                                           EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache,
                                                                           IList<string> forbiddenEntityTypes)
        {
            // Collectors for joins are created on first use and stored in
            // propertyInfoCollectorsByJoinId, so later properties of the same join reuse them.
            var propertyInfoCollector = GetPropertyInfoCollectorForQueryProperty(session, contextProjectOrOrganization, property, queryPropertyInfoCollector, propertyInfoCollectorsByJoinId, stereoTypeCache, forbiddenEntityTypes);
            // Calculated properties are resolved by their calculated type instead of the collector
            // lookup.
            return GetPropertyTypeKindForQueryProperty(propertyInfoCollector, property);
        }

        /// <summary>
        /// Determines whether the given property can have a stereotype icon.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextProjectOrOrganization"></param>
        /// <param name="property"></param>
        /// <param name="queryPropertyInfoCollector"></param>
        /// <param name="propertyInfoCollectorsByJoinId"></param>
        /// <param name="stereoTypeCache"></param>
        /// <param name="forbiddenEntityTypes"></param>
        /// <returns></returns>
        public static bool CanPropertyHaveStereoTypeIcon(RiaSession session,
                                                         IElement contextProjectOrOrganization,
                                                         HierarchicalQueryProperty property,
                                                         EntityPropertyInfoCollector queryPropertyInfoCollector,
                                                         Dictionary<long, EntityPropertyInfoCollector> propertyInfoCollectorsByJoinId,
                                                         EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache,
                                                         IList<string> forbiddenEntityTypes)
        {
            // Determine if the property has an associated stereotype
            var propertyInfoCollector = GetPropertyInfoCollectorForQueryProperty(session,
                                                                                 contextProjectOrOrganization,
                                                                                 property,
                                                                                 queryPropertyInfoCollector,
                                                                                 propertyInfoCollectorsByJoinId,
                                                                                 stereoTypeCache,
                                                                                 forbiddenEntityTypes);

            // Null when the collector has no public getter named like the property; the && below
            // then returns false without evaluating the rest.
            var entityPropertyInfo = GetEntityPropertyInfoForQueryProperty(propertyInfoCollector, property);
            // The type kind is recomputed here from the same collector, so a property whose kind
            // is anything other than Unknown cannot get an icon.
            return entityPropertyInfo != null && CanPropertyHaveStereoTypeIcon(GetContextEntityOrWrapperFullTypeName(property), entityPropertyInfo, GetPropertyTypeKindForQueryProperty(propertyInfoCollector, property), propertyInfoCollector);
        }

        /// <summary>
        /// Returns the full name of the context type for the given <paramref name="property"/>.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static string GetContextEntityOrWrapperFullTypeName(HierarchicalQueryProperty property)
        {
            // Properties that belong to a join take their context type from the join; all others
            // take it from the query's root type.
            return property.QueryJoin != null
                       ? HierarchicalQueryExtension.GetEntityOrDerivedTypeFullName(property.QueryJoin)
                       : HierarchicalQueryExtension.GetEntityOrDerivedTypeFullName(property.HierarchicalQuery);
        }

        /// <summary>
        /// Maps the layout information of given <paramref name="property"/> to a <see cref="HierarchicalQueryPropertyLayoutSettingsViewData"/>.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static HierarchicalQueryPropertyLayoutSettingsViewData GetLayoutSettingsForProperty(HierarchicalQueryProperty property)
        {
            HierarchicalQueryPropertyLayoutSettingsViewData layoutSettings = null;
            // A null or whitespace-only string yields null, so callers must treat null as "no
            // layout settings".
            if (!string.IsNullOrWhiteSpace(property.LayoutSettings))
            {
                layoutSettings = HierarchicalQueryPropertyLayoutSettingsSerializer.CreateFromSerializedString(property.LayoutSettings);
            }

            return layoutSettings;
        }

        /// <summary>
        /// Determines the <see cref="PropertyTypeKind"/> for the given <paramref name="property"/>, defined in a given <paramref name="propertyInfoCollector"/>.
        /// </summary>
        /// <param name="propertyInfoCollector"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static PropertyTypeKind GetPropertyTypeKindForQueryProperty(EntityPropertyInfoCollector propertyInfoCollector, HierarchicalQueryProperty property)
        {

            var contextEntityOrWrapperType = GetContextEntityOrWrapperFullTypeName(property);
            // Calculated properties are not looked up in the collector; their kind comes from the
            // matching ICalculatedQueryProperty instance.
            if (property.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY)
            {
                // Determine the property type kind for calculated column properties
                return GetCalculatedColumnPropertyTypeKind(contextEntityOrWrapperType, property.CalculatedPropertyFullTypeName);
            }

            // Stays Unknown when the property name is not among the collector's public getters.
            var propertyTypeKind = PropertyTypeKind.Unknown;
            var entityPropertyInfoForQueryProperty = GetEntityPropertyInfoForQueryProperty(propertyInfoCollector, property);
            if (entityPropertyInfoForQueryProperty != null)
            {
                propertyTypeKind = GetPropertyTypeKind(contextEntityOrWrapperType, entityPropertyInfoForQueryProperty);
            }

            return propertyTypeKind;
        }

        /// <summary>
        /// Gets the <see cref="ICalculatedQueryProperty"/>.
        /// </summary>
        /// <returns></returns>
        public static ICalculatedQueryProperty GetCalculatedColumnProperty(string entityOrWrapperTypeFullName, string calculatedPropertyFullTypeName)
        {
            // Returns null when the name is empty, when the context type is not a known entity or
            // wrapper type, or when no calculated property matches.
            if (!string.IsNullOrWhiteSpace(calculatedPropertyFullTypeName))
            {
                Type entityOrWrapperType;
                if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityOrWrapperTypeFullName, out entityOrWrapperType))
                {
                    // Matches by the runtime type full name of each calculated property instance
                    // for that entity type; the first match wins.
                    return CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(entityOrWrapperType)
                        .FirstOrDefault(p => p.GetType().FullName == calculatedPropertyFullTypeName);
                }
            }

            return null;
        }

        private static PropertyTypeKind GetCalculatedColumnPropertyTypeKind(string entityOrWrapperTypeFullName, string calculatedPropertyFullTypeName)
        {
            // Falls back to Unknown whenever the calculated property cannot be resolved.
            var calculatedQueryProperty = GetCalculatedColumnProperty(entityOrWrapperTypeFullName, calculatedPropertyFullTypeName);
            if (calculatedQueryProperty != null)
            {
                return calculatedQueryProperty.PropertyTypeKind;
            }

            // Default value
            return PropertyTypeKind.Unknown;
        }

        /// <summary>
        /// Determines the <see cref="PropertyTypeKind"/> for a given <see cref="HierarchicalQueryProperty"/> and <see cref="EntityPropertyInfo"/>.
        /// </summary>
        /// <param name="property">The query property.</param>
        /// <param name="entityPropertyInfo">A corresponding entity property info.</param>
        /// <returns></returns>
        public static PropertyTypeKind GetPropertyTypeKind(HierarchicalQueryProperty property, EntityPropertyInfo entityPropertyInfo)
        {
            // Derives the context type name from the property's join or query, then applies the
            // rules of the overload below.
            return GetPropertyTypeKind(GetContextEntityOrWrapperFullTypeName(property), entityPropertyInfo);
        }

        /// <summary>
        /// Determines the <see cref="PropertyTypeKind"/> for a given <paramref name="entityOrWrapperFullTypeName"/> and corresponding <see cref="EntityPropertyInfo"/>.
        /// </summary>
        /// <param name="entityOrWrapperFullTypeName"></param>
        /// <param name="entityPropertyInfo">A corresponding entity property info.</param>
        /// <returns></returns>
        public static PropertyTypeKind GetPropertyTypeKind(string entityOrWrapperFullTypeName, EntityPropertyInfo entityPropertyInfo)
        {
            var propertyTypeKind = PropertyTypeKind.Unknown;
            // A user-defined property with a known type takes precedence; one without a type falls
            // through to the context property checks, and if neither applies the result is
            // Unknown.
            if (entityPropertyInfo.IsUserDefinedProperty && entityPropertyInfo.UserDefinedPropertyType != null)
            {
                propertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(entityPropertyInfo.UserDefinedPropertyType);
            }
            else if (entityPropertyInfo.ContextPropertyInfo != null)
            {
                // The Name of a state, read in the context of IState itself, is shown with its
                // position; this check runs before the unit check.
                if (entityOrWrapperFullTypeName == typeof(IState).FullName && entityPropertyInfo.NavigationPath == "Name")
                {
                    propertyTypeKind = PropertyTypeKind.StateWithPosition;
                }
                else if (entityPropertyInfo.RelatedUnitType != null)
                {
                    // Any property with a related unit type is a number with unit, whatever its
                    // underlying type.
                    propertyTypeKind = PropertyTypeKind.NumberWithUnit;
                }
                else
                {
                    propertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(entityPropertyInfo.ContextPropertyInfo);
                }
            }

            return propertyTypeKind;
        }

        public static EntityPropertyInfo GetEntityPropertyInfoForQueryProperty(EntityPropertyInfoCollector propertyInfoCollector, HierarchicalQueryProperty property)
        {
            // The lookup key is the query property's PropertyName.
            return GetEntityPropertyInfoForQueryProperty(propertyInfoCollector, property.PropertyName);
        }

        public static EntityPropertyInfo GetEntityPropertyInfoForQueryProperty(EntityPropertyInfoCollector propertyInfoCollector, string propertyName)
        {
            EntityPropertyInfo result;
            // PublicGetters is keyed by property name; a missing name yields null rather than an
            // exception.
            if (propertyInfoCollector.PublicGetters.TryGetValue(propertyName, out result))
            {
                return result;
            }

            return null;
        }

        public static bool CanPropertyHaveStereoTypeIcon(string entityOrWrapperFullTypeName,
                                                         EntityPropertyInfo entityPropertyInfo,
                                                         PropertyTypeKind propertyTypeKind,
                                                         EntityPropertyInfoCollector propertyInfoCollector)
        {
            // All conditions must hold: no special type kind, not large text, a context type other
            // than IState, IStateElement or IStereoType, and a StereoType getter of type
            // IStereoType on the collector.
            if (propertyTypeKind == PropertyTypeKind.Unknown &&
                !entityPropertyInfo.IsLargeText &&
                entityOrWrapperFullTypeName != typeof(IState).FullName &&
                entityOrWrapperFullTypeName != typeof(IStateElement).FullName &&
                entityOrWrapperFullTypeName != typeof(IStereoType).FullName &&
                GetStereoTypeProperty(propertyInfoCollector) != null)
            {
                return true;
            }

            return false;
        }

        public static EntityPropertyInfoCollector GetPropertyInfoCollectorForQueryProperty(RiaSession session,
                                                                                           IElement contextProjectOrOrganization,
                                                                                           HierarchicalQueryProperty property,
                                                                                           EntityPropertyInfoCollector queryPropertyInfoCollector,
                                                                                           Dictionary<long, EntityPropertyInfoCollector> propertyInfoCollectorsByJoinId,
                                                                                           EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache,
                                                                                           IList<string> forbiddenEntityTypes)
        {
            EntityPropertyInfoCollector propertyInfoCollector;
            // Properties without a join share the collector of the query's root type.
            if (property.QueryJoin == null)
            {
                propertyInfoCollector = queryPropertyInfoCollector;
            }
            else if (!propertyInfoCollectorsByJoinId.TryGetValue(property.QueryJoin.Id, out propertyInfoCollector))
            {
                // On a cache miss a collector is built for the join's entity or derived type and
                // the join's stereotype, so no global stereotype lookup is needed when the join
                // supplies one.
                propertyInfoCollector = GetQueryPropertyInfoCollector(session, contextProjectOrOrganization, HierarchicalQueryExtension.GetEntityOrDerivedTypeFullName(property.QueryJoin), HierarchicalQueryExtension.GetEntityOrDerivedStereoType(property.QueryJoin), stereoTypeCache, forbiddenEntityTypes);
                // Add is reached only after TryGetValue failed, so the key cannot already be
                // present.
                propertyInfoCollectorsByJoinId.Add(property.QueryJoin.Id, propertyInfoCollector);
            }

            return propertyInfoCollector;
        }

        public static EntityPropertyInfo GetStereoTypeProperty(EntityPropertyInfoCollector propertyInfoCollector)
        {
            EntityPropertyInfo stereoTypePropertyInfo;
            // The getter must be named exactly "StereoType" and its type string must equal
            // IStereoType's full name; any other type yields null.
            if (propertyInfoCollector.PublicGetters.TryGetValue("StereoType", out stereoTypePropertyInfo)
                && stereoTypePropertyInfo.TypeAsString == typeof(IStereoType).FullName)
            {
                return stereoTypePropertyInfo;
            }

            return null;
        }

        public static EntityPropertyInfoCollector GetQueryPropertyInfoCollector(RiaSession session,
                                                                                IElement contextProjectOrOrganization,
                                                                                string queryContextElementFullName,
                                                                                IStereoType queryContextStereoType)
        {
            // Builds without caching, without a stereotype cache and without forbidden entity
            // types.
            return GetQueryPropertyInfoCollector(session, contextProjectOrOrganization, queryContextElementFullName, queryContextStereoType, null, null);
        }

        public static EntityPropertyInfoCollector GetQueryPropertyInfoCollector(RiaSession session,
                                                                                IElement contextProjectOrOrganization,
                                                                                string queryContextElementFullName,
                                                                                IStereoType queryContextStereoType,
                                                                                Dictionary<string, EntityPropertyInfoCollector> propertyInfoCollectorCache)
        {
            // Uses the caching overload with the given dictionary, but without a stereotype cache
            // or forbidden entity types.
            return GetQueryPropertyInfoCollector(session, contextProjectOrOrganization, queryContextElementFullName, queryContextStereoType, propertyInfoCollectorCache, null, null);
        }

        public static EntityPropertyInfoCollector GetQueryPropertyInfoCollector(RiaSession session,
                                                                                IElement contextProjectOrOrganization,
                                                                                string queryContextElementFullName,
                                                                                IStereoType queryContextStereoType,
                                                                                EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache,
                                                                                IList<string> forbiddenEntityTypes)
        {
            // String is an entity or a composite value (type+stereotype)
            string contextStereoTypeName;
            // The out argument always replaces the name: with "Ns.Task|Bug" it becomes "Ns.Task",
            // and a plain name is left unchanged.
            if (IsCompositeEntityTypeName(queryContextElementFullName, out queryContextElementFullName, out contextStereoTypeName))
            {
                // An explicitly passed stereotype wins over one named in the composite string; a
                // name lookup throws if the stereotype does not exist.
                if (queryContextStereoType == null)
                {
                    queryContextStereoType = GetStereoTypeByName(session, contextStereoTypeName);
                }
            }
            else if (queryContextStereoType == null)
            {
                // Plain names without a given stereotype try the global stereotype of that type,
                // which may be null.
                queryContextStereoType = TryGetGlobalStereoTypeByFullTypeName(session, queryContextElementFullName, stereoTypeCache);
            }

            return GetPropertyInfoCollector(session, contextProjectOrOrganization, queryContextElementFullName, queryContextStereoType, stereoTypeCache, forbiddenEntityTypes);
        }

        public static EntityPropertyInfoCollector GetQueryPropertyInfoCollector(RiaSession session,
                                                                                IElement contextProjectOrOrganization,
                                                                                string queryContextElementFullName,
                                                                                IStereoType queryContextStereoType,
                                                                                Dictionary<string, EntityPropertyInfoCollector> propertyInfoCollectorCache,
                                                                                EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache,
                                                                                IList<string> forbiddenEntityTypes)
        {
            // The cache key is the type name and stereotype id joined by a dot, for example
            // "Ns.Task.42", or "Ns.Task." when there is no stereotype.
            var key = string.Format("{0}.{1}", queryContextElementFullName, queryContextStereoType != null ? queryContextStereoType.Id.ToString() : string.Empty);
            EntityPropertyInfoCollector propertyInfoCollector;
            // On a hit the cached collector is returned as it is, so the stereotype cache and
            // forbidden types passed now are not applied to it.
            if (propertyInfoCollectorCache.TryGetValue(key, out propertyInfoCollector))
            {
                return propertyInfoCollector;
            }

            // The uncached overload also splits composite names, but the key above uses the name
            // as passed, so "A|B" and "A" with B's stereotype are cached separately.
            propertyInfoCollector = GetQueryPropertyInfoCollector(session, contextProjectOrOrganization, queryContextElementFullName, queryContextStereoType, stereoTypeCache, forbiddenEntityTypes);
            propertyInfoCollectorCache.Add(key, propertyInfoCollector);

            return propertyInfoCollector;
        }

        private static EntityPropertyInfoCollector GetPropertyInfoCollector(RiaSession session, IElement contextProjectOrOrganization, string entityOrWrapperTypeFullName, IStereoType stereoType, EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache, IList<string> forbiddenEntityTypes)
        {
            Type entityOrWrapperType;
            // An unknown type name is an error here, unlike GetCalculatedColumnProperty, which
            // returns null in that case.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityOrWrapperTypeFullName, out entityOrWrapperType))
            {
                throw new Exception($@"Entity or wrapper type named '{entityOrWrapperTypeFullName}' could not be found.");
            }

            HashSet<long> organizationAndProjectIds = null;
            // Only an Organization context gets the set of its organization and project ids; any
            // other context leaves it null.
            if (contextProjectOrOrganization is Organization)
            {
                organizationAndProjectIds = new HashSet<long>(((Organization)contextProjectOrOrganization).GetOrganizationAndProjectIds(session.GetNHibernateSession()));
            }

            // The collector is seeded with the context, those ids, the stereotype cache and the
            // forbidden types before any properties are found.
            var propertyInfoCollector = new EntityPropertyInfoCollector(contextProjectOrOrganization, organizationAndProjectIds, stereoTypeCache, forbiddenEntityTypes);

            // Add standard properties and state attributes
            propertyInfoCollector.FindProperties(session, entityOrWrapperType, stereoType, true);

            // Add extension properties
            propertyInfoCollector.FindUserDefinedProperties(session, null, stereoType);
            // Wrapper extensions of the type and its base types are added after the standard and
            // user-defined properties.
            propertyInfoCollector.FindWrapperExtensionsOfTypeAndBaseTypes(session, entityOrWrapperType);

            return propertyInfoCollector;
        }

        /// <summary>
        /// Gets the stereotype based on given <paramref name="contextStereoTypeName"/>.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextStereoTypeName"></param>
        /// <returns></returns>
        public static IStereoType GetStereoTypeByName(RiaSession session, string contextStereoTypeName)
        {
            IStereoType stereoType = null;
            // The stereotype is searched only in the session's context; a context that is neither
            // a Project nor an Organization leaves it null.
            var context = session.GetContext();
            if (context is Project)
            {
                stereoType = (context as Project).GetStereoTypeByName(session, contextStereoTypeName);
            }

            // This is a separate check rather than an else-if, so an Organization context uses the
            // result of this lookup.
            if (context is Organization)
            {
                stereoType = (context as Organization).GetStereoTypeByName(session, contextStereoTypeName);
            }

            // A missing stereotype is an error rather than a null result, unlike the global lookup
            // used for plain type names.
            if (stereoType == null)
            {
                throw new Exception($"StereoType '{contextStereoTypeName}' does not exist.");
            }

            return stereoType;
        }

        public static bool IsCompositeEntityTypeName(string compositeEntityOrWrapperType, out string entitOrWrapperTypeName, out string stereoTypeName)
        {
            // The outputs are set first, so a null or non-composite input returns false with the
            // type name equal to the input and no stereotype name.
            entitOrWrapperTypeName = compositeEntityOrWrapperType;
            stereoTypeName = null;

            if (compositeEntityOrWrapperType == null)
            {
                return false;
            }

            // '/', '#' and '|' are all accepted as separators, so "Ns.Task#Bug" and "Ns.Task/Bug"
            // both split into "Ns.Task" and "Bug".
            compositeEntityOrWrapperType = compositeEntityOrWrapperType.Replace('/', '|').Replace('#', '|');
            if (compositeEntityOrWrapperType.Contains('|'))
            {
                // Only the first two segments are used: the type name and the stereotype name.
                var split = compositeEntityOrWrapperType.Split('|');
                entitOrWrapperTypeName = split[0];
                stereoTypeName = split[1];

                return true;
            }

            return false;
        }

        public static string GetTypeFullName(string entityOrWrapperType)
        {
            string entityOrWrapperName, stereotypeName;
            // Strips any stereotype suffix, so "Ns.Task|Bug" returns "Ns.Task" and a plain name is
            // returned as given.
            if (IsCompositeEntityTypeName(entityOrWrapperType, out entityOrWrapperName, out stereotypeName))
            {
                return entityOrWrapperName;
            }

            return entityOrWrapperType;
        }

        /// <summary>
        /// Tries to get a globally defined stereotype by a type full name using an optional stereotype cache that's stored in the session.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="typeFullName"></param>
        /// <param name="stereoTypeCache">Optional cache of stereotypes.</param>
        /// <returns>The (optional) stereotype of the given type full name.</returns>
        private static IStereoType TryGetGlobalStereoTypeByFullTypeName(RiaSession session, string typeFullName, EntityPropertyInfoCollectorStereoTypeCache stereoTypeCache)
        {
            // Without a cache every call asks the session again.
            if (stereoTypeCache == null)
            {
                return session.TryGetGlobalStereoTypeByFullTypeName(typeFullName);
            }

            IStereoType stereoType;
            // A cache hit skips the session lookup.
            if (stereoTypeCache.TryGetGlobalStereoTypeByTypeFullName(typeFullName, out stereoType))
            {
                return stereoType;
            }

            stereoType = session.TryGetGlobalStereoTypeByFullTypeName(typeFullName);
            // Only stereotypes that were found are cached, so a type without a global stereotype
            // is looked up again on each call.
            if (stereoType != null)
            {
                stereoTypeCache.AddGlobalStereoTypeByTypeFullName(typeFullName, stereoType);
            }

            return stereoType;
        }
    }
}
