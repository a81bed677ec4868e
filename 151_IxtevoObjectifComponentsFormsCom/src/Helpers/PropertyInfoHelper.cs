/*
 * Reflection helpers for properties. A null PropertyInfo counts as ignorable, and a property's
 * effective type comes from its subsets attribute when that attribute names a known entity wrapper
 * type.
 */
using System;
using System.Reflection;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    public static class PropertyInfoHelper
    {
        public static bool IgnorePropertyByQuery(this PropertyInfo contextPropertyInfo)
        {

            if (contextPropertyInfo == null)
            {
                //ignore property
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null only for a null property. It falls back to the declared PropertyType when
        /// includeSubsetsSet is false, the attribute is absent, its SubTypeName is empty, or the
        /// name is not a known wrapper type.
        /// </summary>
        public static Type SafeGetPropertySubsetsType(this PropertyInfo propertyInfo, bool includeSubsetsSet = true)
        {
            if (propertyInfo == null)
                return null;

            var subsetsAttr = includeSubsetsSet ? propertyInfo.GetSubsetsAttribute() : null;
            if (subsetsAttr == null)
            {
                return propertyInfo.PropertyType;
            }

            if (string.IsNullOrEmpty(subsetsAttr.SubTypeName))
            {
                return propertyInfo.PropertyType;
            }

            if (EntityService.TryGetKnownEntityWrapperTypeByFullName(subsetsAttr.SubTypeName, out var subsetsType))
            {
                return subsetsType;
            }
                
            else
            {
                return propertyInfo.PropertyType;
            }
        }
    }
}
