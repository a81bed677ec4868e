using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    /// <summary>
    ///  Util to get entity property infos needed for calculated query properties
    /// </summary>
    public static class EntityPropertyInfoUtil
    {
        /// <summary>
        ///  Get the calculated query property by name attribute value out of all <see cref="CalculatedQueryPropertyFactory" />
        /// </summary>
        public static ICalculatedQueryProperty GetCalculatedColumnProperty(
            string entityOrWrapperTypeFullName,
            string calculatedPropertyFullTypeName)
        {
            // Returns null for a blank calculated type name or an unknown entity or wrapper type.
            if (!string.IsNullOrWhiteSpace(calculatedPropertyFullTypeName)
                && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                    entityOrWrapperTypeFullName,
                    out var entityOrWrapperType))
            {
                var unitProperties =
                    CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(entityOrWrapperType);
                // Matches on the property's runtime type full name; when several match, the first
                // one listed by the factory wins.
                return
                    unitProperties.FirstOrDefault(
                        p => p.GetType().FullName == calculatedPropertyFullTypeName);
            }

            return null;
        }

        /// <summary>
        ///  Get the <see cref="PropertyTypeKind" /> for the entity property info
        /// </summary>
        public static PropertyTypeKind GetPropertyTypeKind(
            string entityOrWrapperFullTypeName,
            EntityPropertyInfo entityPropertyInfo)
        {
            var propertyTypeKind = PropertyTypeKind.Unknown;
            // User-defined properties take precedence; a context property is only consulted when
            // no user-defined type is present.
            if (entityPropertyInfo.IsUserDefinedProperty
                && entityPropertyInfo.UserDefinedPropertyType != null)
            {
                propertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(
                    entityPropertyInfo.UserDefinedPropertyType);
            }
            else if (entityPropertyInfo.ContextPropertyInfo != null)
            {
                // Only the "Name" path on IState itself is forced to String; other paths and other
                // types fall through to the related-unit and context checks.
                if (entityOrWrapperFullTypeName == typeof(IState).FullName
                    && entityPropertyInfo.NavigationPath == "Name")
                {
                    // special handling for state name column, because the name column
                    // exists both on state and on wrapper with different display names.
                    propertyTypeKind = PropertyTypeKind.Text;
                }
                else if (entityPropertyInfo.RelatedUnitType != null)
                {
                    propertyTypeKind = PropertyTypeKind.NumberWithUnit;
                }
                else
                {
                    propertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(entityPropertyInfo.ContextPropertyInfo);
                }
            }

            // Stays Undefined when the info has neither a user-defined type nor a context
            // property.
            return propertyTypeKind;
        }

        private static PropertyTypeKind GetCalculatedColumnPropertyTypeKind(
            string entityOrWrapperTypeFullName,
            string calculatedPropertyFullTypeName)
        {
            var calculatedProperty =
                GetCalculatedColumnProperty(entityOrWrapperTypeFullName, calculatedPropertyFullTypeName);
            if (calculatedProperty != null)
            {
                return calculatedProperty.PropertyTypeKind;
            }

            return PropertyTypeKind.Unknown;
        }

        /// <summary>
        /// Gets the <see cref="EntityPropertyInfo"/> for query properties
        /// </summary>
        public static EntityPropertyInfo GetEntityPropertyInfoForQueryProperty(
            EntityPropertyInfoCollector propertyInfoCollector,
            string propertyName)
        {
            // Returns null when the name is not among the collector's public getters.
            if (propertyInfoCollector.PublicGetters.TryGetValue(propertyName, out var entityPropertyInfo))
            {
                return entityPropertyInfo;
            }

            return null;
        }

        /// <summary>
        ///  Return collected Stereotype Property or null
        /// </summary>
        public static EntityPropertyInfo GetStereoTypeProperty(
            EntityPropertyInfoCollector propertyInfoCollector)
        {
            // The property must both be named "StereoType" and have IStereoType as its type, so a
            // same-named property of another type yields null.
            if (propertyInfoCollector.PublicGetters.TryGetValue("StereoType", out var stereoTypeProperty)
                && stereoTypeProperty.TypeAsString == typeof(IStereoType).FullName)
            {
                return stereoTypeProperty;
            }

            return null;
        }

        /// <summary>
        ///  Get the property information collector for the listing stereotype as first choice, else use the context stereotype.
        /// </summary>
        public static EntityPropertyInfoCollector GetQueryPropertyInfoCollector(
            RiaSession session,
            IElement contextProjectOrOrganization,
            string queryContextElementFullName,
            IStereoType queryContextStereoType)
        {
            // For a composite name, the type name is replaced by its part before the separator, so
            // the collector is built for the plain type.
            if(IsCompositeEntityTypeName(queryContextElementFullName,
                out queryContextElementFullName,
                out var compositeEntityStereoTypeName))
            {
                // the context element full name is a synthesized syntax containing an IStereoType full name
                if (queryContextStereoType == null)
                {
                    // An explicitly passed stereotype takes precedence over the one named in the
                    // composite name; the lookup throws if that name is unknown in the session
                    // context.
                    queryContextStereoType = GetStereoTypeByName(session, compositeEntityStereoTypeName);
                }
            }
            else if (queryContextStereoType == null)
            {
                // For a plain type name, falls back to the global stereotype registered for that
                // full type name, which may still be null.
                queryContextStereoType = session.TryGetGlobalStereoTypeByFullTypeName(queryContextElementFullName);
            }

            return GetPropertyInfoCollector(
                session,
                contextProjectOrOrganization,
                queryContextElementFullName,
                queryContextStereoType);
        }

        /// <summary>
        ///  Get the property information collector for the listing stereotype as first choice, else use the context stereotype.
        ///  In this overload a given dictionary can be used to cache retrieved values.
        /// </summary>
        public static EntityPropertyInfoCollector GetQueryPropertyInfoCollector(
            RiaSession session,
            IElement contextProjectOrOrganization,
            string queryContextElementFullName,
            IStereoType queryContextStereoType,
            Dictionary<string, EntityPropertyInfoCollector> propertyInfoCollectorCache)
        {
            // The key uses the name as passed, before composite resolution, plus the stereotype id
            // or nothing. For example "A.B" with no stereotype gives "A.B.".
            string key = $"{queryContextElementFullName}.{queryContextStereoType?.Id.ToString() ?? string.Empty}";
            if (propertyInfoCollectorCache.TryGetValue(key, out var result))
            {
                return result;
            }

            result = GetQueryPropertyInfoCollector(
                session,
                contextProjectOrOrganization,
                queryContextElementFullName,
                queryContextStereoType);

            // Only reached on a cache miss, so Add cannot collide with an existing key.
            propertyInfoCollectorCache.Add(key, result);
            return result;
        }

        /// <summary>
        /// Create and fill EntityPropertyInfoCollector with all public properties and extended properties
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="contextProjectOrOrganization">The context project or organization</param>
        /// <param name="entityOrWrapperTypeFullName">the name of the ElementWrapper or Entity type which attributes
        /// should be considered in export</param>
        /// <param name="stereoType">For Wrapper type, the valid placement of the wrappers.</param>
        private static EntityPropertyInfoCollector GetPropertyInfoCollector(
            RiaSession session,
            IElement contextProjectOrOrganization,
            string entityOrWrapperTypeFullName,
            IStereoType stereoType)
        {
            // Unknown type names throw rather than returning an empty collector.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                entityOrWrapperTypeFullName,
                out var entityOrWrapperType))
            {
                throw new Exception($"Entity or wrapper type named '{entityOrWrapperTypeFullName}' could not be found.");
            }

            var propertyInfoCollector = new EntityPropertyInfoCollector(contextProjectOrOrganization);
            // Order of collection: declared properties first, then user-defined ones for the
            // stereotype, then wrapper extensions of the type and its base types.
            propertyInfoCollector.FindProperties(session, entityOrWrapperType, stereoType, true);
            propertyInfoCollector.FindUserDefinedProperties(session, null, stereoType);
            propertyInfoCollector.FindWrapperExtensionsOfTypeAndBaseTypes(session, entityOrWrapperType);
            return propertyInfoCollector;
        }

        /// <summary>
        /// Gets an <see cref="IStereoType"/> by its name
        /// <para>
        /// Note that this method retrieves the stereotype only for the session context,
        /// it will not work to retrieve the stereotype of a specific wrapper entity.
        /// </para>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/></param>
        /// <param name="contextStereoTypeName">The name of the stereotype</param>
        public static IStereoType GetStereoTypeByName(RiaSession session, string contextStereoTypeName)
        {
            IStereoType contextStereoType = null;
            var context = session.GetContext();
            // Only project and organization contexts are searched; any other context leads to the
            // exception below.
            if (context is Project project)
            {
                contextStereoType = project.GetStereoTypeByName(session, contextStereoTypeName);
            }
            
            if (context is Organization organization)
            {
                contextStereoType = organization.GetStereoTypeByName(session, contextStereoTypeName);
            }

            // A name that cannot be resolved throws instead of returning null.
            if (contextStereoType == null)
            {
                throw new Exception($"StereoType '{contextStereoTypeName}' does not exist.");
            }

            return contextStereoType;
        }

        /// <summary>
        /// Checks, if given entity/wrapper type is a composite type according to ixtevo's special type name
        /// syntax for composite entities.
        /// </summary>
        /// <param name="compositeEntityOrWrapperType">The name of the entity/wrapper type</param>
        /// <param name="entitOrWrapperTypeName">Name of the entity/wrapper if it is composite, else the input</param>
        /// <param name="stereoTypeName">Name of the stereotype within the composite sytax, else null</param>
        public static bool IsCompositeEntityTypeName(
            string compositeEntityOrWrapperType,
            out string entitOrWrapperTypeName,
            out string stereoTypeName)
        {
            entitOrWrapperTypeName = compositeEntityOrWrapperType;
            stereoTypeName = null;

            if (compositeEntityOrWrapperType == null)
            {
                return false;
            }
            
            // '/', '#' and '|' are all accepted as separators. For example "A.B#Stereo" yields
            // type "A.B" and stereotype "Stereo".
            compositeEntityOrWrapperType =
                compositeEntityOrWrapperType.Replace('/', '|').Replace('#', '|');

            if (compositeEntityOrWrapperType.Contains('|'))
            {
                // Only the first two segments are used; any further segments are dropped.
                var typeSplitResult = compositeEntityOrWrapperType.Split('|');
                entitOrWrapperTypeName = typeSplitResult[0];
                stereoTypeName = typeSplitResult[1];
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Gets the name of the given entity or wrapper type. Resolves ixtevo's special composite enttiy/wrapper
        /// type names.
        /// </summary>
        public static string GetTypeFullName(string entityOrWrapperType)
        {
            // Plain names, and null, are returned unchanged.
            if (IsCompositeEntityTypeName(entityOrWrapperType, out var entitOrWrapperTypeName, out var _))
            {
                return entitOrWrapperTypeName;
            }

            return entityOrWrapperType;
        }
    }
}
