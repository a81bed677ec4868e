/*
 * Reflection helpers for the query services. They map a revision type back to the entity or
 * wrapper type it records, test whether a property is a domain element reference by its attribute,
 * and forward extension collection to the metamodel collector.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// Get entity or wrapper type of a given revision type
        /// </summary>
        internal static Type ToEntityOrWrapperType(this Type contextType)
        {
            Type entityOrWrapperType = contextType;
            // The wrapper-revision test comes before the IRevision test, so a type that matches
            // both is resolved through RevisionOfDomainEntityWrapper.
            if (typeof(AbstractDomainEntityWrapperRevision).IsAssignableFrom(entityOrWrapperType))
            {
                var revisionOfDomainEntityWrapper = RevisionOfDomainEntityWrapper.GetFromType(entityOrWrapperType);
                // A revision type without a mapping yields null rather than itself, and callers
                // must cope with a null type; non-revision types are returned unchanged.
                entityOrWrapperType = revisionOfDomainEntityWrapper == null ? null : revisionOfDomainEntityWrapper.EntityType;
            }
            else if (typeof(IRevision).IsAssignableFrom(entityOrWrapperType))
            {
                var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entityOrWrapperType);
                entityOrWrapperType = revisionedEntityType == null ? null : revisionedEntityType.EntityType;
            }
            return entityOrWrapperType;
        }

        public static bool IsDomainElementReferenceProperty(this PropertyInfo propertyInfo)
        {
            var domainPropertyAttribute = DomainElementPropertyAttribute.GetFromType(propertyInfo);
            // True only when the attribute exists and names a reference type; a property without
            // the attribute gives false.
            return domainPropertyAttribute != null && domainPropertyAttribute.ReferenceType != null;
        }

        public static void InternalCollectWrapperOrEntityExtensions(this Type contextType, RiaSession session, Dictionary<string, CoreComponent.CoreServices.MetamodelServices.PropertyInfos.EntityPropertyInfo> entityTypeToExtensionMethods = null)
        {
            // Both guards make the call a no-op: without a dictionary there is nowhere to put
            // results, and a null type is never passed to the collector.
            if (entityTypeToExtensionMethods == null)
            {
                return;
            }
            if (contextType == null)
            {
                return;
            }
            CoreComponent.CoreServices.MetamodelServices.EntityPropertyInfoCollector.CollectWrapperOrEntityExtensions(session, contextType, entityTypeToExtensionMethods);
        }
    }
}
