/*
 * Helpers for a REQ-IF support service that read identifiers, reflected properties and stereotype
 * property definitions from domain entities. The REQ-IF lookups scan property lists by name and
 * fall back to an empty string. Reflection helpers resolve a property by name and tell the caller
 * which object to read it from. The stereotype lookups search a stereotype's context property
 * types and then climb its SuperStereotype chain, so the nearest stereotype wins. The element
 * property lookups then match an element's AllProperties against a found property type or its
 * Uuid.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper
{
    internal static class PropertyHelper
    {
        /// <summary>
        /// Returns the REQ-IF identifier stored on the element, if any.
        /// </summary>
        public static string GetReqIfIdentifier(IDomainElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            // Only the first property named exactly "ReqIfIdentifier" is used if several exist. A
            // missing property gives an empty string rather than null, so callers can compare
            // without a null check.
            var reqIfProp = element.DomainElementProperties
                .FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
            return reqIfProp != null ? reqIfProp.ValueAsString : string.Empty;
        }

        /// <summary>
        /// Returns the REQ-IF identifier stored on the dependency, if any.
        /// </summary>
        public static string GetReqIfIdentifier(IDomainDependency element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            // Same lookup as the element overload, but over the dependency's own property list.
            var reqIfProp = element.DomainDependencyProperties
                .FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
            return reqIfProp != null ? reqIfProp.ValueAsString : string.Empty;
        }

        internal static PropertyInfo GetPropertyInfo(object entity, string propertyName, out object propertySource)
        {
            // propertySource is assigned before any early return, so on failure it still holds the
            // original entity, never an unassigned value.
            propertySource = entity;
            if (entity == null || string.IsNullOrWhiteSpace(propertyName))
            {
                return null;
            }
            var propertyInfo = entity.GetType().GetProperty(propertyName);
            if (propertyInfo != null)
            {
                return propertyInfo;
            }
            // Fallback for wrappers. propertySource is switched to the wrapped instance, so a
            // caller calling GetValue on the returned PropertyInfo must use propertySource, not
            // the wrapper.
            if (entity is IDomainEntityWrapper entityWrapper)
            {
                var wrappedEntity = entityWrapper.GetInstance();
                propertySource = wrappedEntity;
                // This may still return null, and propertySource then stays the wrapped instance.
                return wrappedEntity.GetType().GetProperty(propertyName);
            }
            return null;
        }

        internal static bool IsRtfProperty(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                return false;
            }
            // True only when the attribute is present and its Format is exactly "RTF". The
            // comparison is ordinal and case-sensitive, so "rtf" gives false.
            return Attribute.GetCustomAttribute(propertyInfo, typeof(LargeTextFormatAttribute)) is LargeTextFormatAttribute attrib
                   && attrib.Format == "RTF";
        }

        internal static IPropertyType FindStereotypePropertyTypeRecursive(IElement contextProjectOrOrganization,
            IStereoType stereotype, string propertyTypeUuid)
        {
            if (stereotype == null || string.IsNullOrWhiteSpace(propertyTypeUuid))
            {
                return null;
            }
            // A string that is not a valid Guid yields null instead of throwing.
            return Guid.TryParse(propertyTypeUuid, out var guid)
                ? FindStereotypePropertyTypeRecursive(contextProjectOrOrganization, stereotype, guid)
                : null;
        }

        internal static IPropertyType FindStereotypePropertyTypeRecursive(IElement contextProjectOrOrganization,
            IStereoType stereotype, Guid propertyGuid)
        {
            if (stereotype == null || propertyGuid == Guid.Empty)
            {
                return null;
            }
            // The stereotype's own types are searched first, then its SuperStereotype. Recursion
            // stops when the chain ends in null, which the guard above turns into null. For
            // example, a type defined on both a child and its parent resolves to the child's.
            return stereotype.GetContextPropertyTypes(contextProjectOrOrganization)
                .FirstOrDefault(cur => cur.Uuid == propertyGuid)
                   ?? FindStereotypePropertyTypeRecursive(contextProjectOrOrganization, stereotype.SuperStereotype, propertyGuid);
        }

        internal static IPropertyType FindStereotypePropertyTypeByNameRecursive(IElement contextProjectOrOrganization,
            IStereoType stereotype, string name, bool isBuiltIn)
        {
            if (stereotype == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Both the name and the built-in flag must match, so a built-in type and a custom type
            // sharing a name are kept apart.
            return stereotype.GetContextPropertyTypes(contextProjectOrOrganization)
                .FirstOrDefault(cur => cur.IsBuildIn == isBuiltIn && cur.Name == name)
                   ?? FindStereotypePropertyTypeByNameRecursive(contextProjectOrOrganization, stereotype.SuperStereotype,
                       name, isBuiltIn);
        }

        internal static IProperty FindStereotypePropertyByPropertyTypeName(IElement contextProjectOrOrganization,
            IElement element, string propertyTypeName)
        {
            if (element == null || string.IsNullOrWhiteSpace(propertyTypeName))
            {
                return null;
            }
            // Only non-built-in property types are searched here. If none is found, the null
            // passes into FindStereotypeProperty, which then returns null.
            var propertyTypeType = FindStereotypePropertyTypeByNameRecursive(contextProjectOrOrganization,
                element.StereoType, propertyTypeName, false);
            return FindStereotypeProperty(element, propertyTypeType);
        }

        internal static IProperty FindStereotypeProperty(IElement element, string propertyTypeUuid)
        {
            if (element == null || string.IsNullOrWhiteSpace(propertyTypeUuid))
            {
                return null;
            }
            return Guid.TryParse(propertyTypeUuid, out var guid)
                ? FindStereotypeProperty(element, guid)
                : null;
        }

        internal static IProperty FindStereotypeProperty(IElement entity, IPropertyType propertyTypeType)
        {
            if (entity == null || propertyTypeType == null)
            {
                return null;
            }
            // The == on interface types is a reference comparison, so the element's property must
            // point at this exact property type object.
            return entity.AllProperties.FirstOrDefault(cur => cur.PropertyType == propertyTypeType);
        }

        internal static IProperty FindStereotypeProperty(IElement element, Guid propertyTypeUuid)
        {
            if (element == null || propertyTypeUuid == Guid.Empty)
            {
                return null;
            }
            return element.AllProperties.FirstOrDefault(cur => cur.PropertyType.Uuid == propertyTypeUuid);
        }

        /// <summary>
        /// Unlike GetPropertyInfo, this has no wrapper fallback. A null result means either that no
        /// such property exists (propertyInfo is null) or that the property's value is null.
        /// </summary>
        internal static object GetPropertyValue(object source, string propertyName, out PropertyInfo propertyInfo)
        {
            propertyInfo = null;
            if (source == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }
            propertyInfo = source.GetType().GetProperty(propertyName);
            return propertyInfo?.GetValue(source, null);
        }

        internal static bool IsEmpty(IProperty property)
        {
            // Empty means every value form is unset or default. Both strings are empty, long and
            // double are null or 0, enum and date are null, and bool is not true. For example,
            // ValueAsBool false with everything else unset counts as empty, while ValueAsLong 5
            // does not.
            return property == null
                   || (string.IsNullOrEmpty(property.OriginalValueAsString) && string.IsNullOrEmpty(property.ValueAsString)
                   && (property.ValueAsLong ?? 0L) == 0L
                   && property.ValueAsEnumValue == null
                   && (property.ValueAsDouble ?? 0d) == 0d
                   && property.ValueAsDateTime == null
                   && property.ValueAsBool != true);
        }
    }
}
