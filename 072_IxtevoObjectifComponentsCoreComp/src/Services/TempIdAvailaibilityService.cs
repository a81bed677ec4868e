/*
 * Decides, from a property's metadata, whether a temp id and a temp reference id may be used for
 * that property. User-defined properties allow both only for element-reference properties.
 * Properties backed by an extension method always get a default-constructed info. CLR properties
 * allow both when they have no Subsets attribute. With a Subsets attribute, they allow both only
 * when its PropertyName is one of five fixed names, and they then also record that name as the
 * subset collection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services
{
    static class TempIdAvailaibilityService
    {
        /// <summary>
        /// Checks in a fixed order: user-defined first, then an extension method, then a CLR
        /// property. When none applies, a default-constructed info is returned.
        /// </summary>
        public static TempIdAvailabilityInfo CalculateAvailabilityInfo(EntityPropertyInfo entityPropertyInfo)
        {
            if (entityPropertyInfo.IsUserDefinedProperty)
            {
                if (entityPropertyInfo.UserDefinedPropertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
                {
                    return new TempIdAvailabilityInfo(isTempIdAvailable: true, isTempRefIdAvailable: true);
                }
                else
                {
                    return new TempIdAvailabilityInfo();
                }
            }
            else if (entityPropertyInfo.ContextExtensionMethodInfo != null)
            {
                return entityPropertyInfo.CalculateAvailabilityInfo(entityPropertyInfo.ContextExtensionMethodInfo);
            }
            else if (entityPropertyInfo.ContextPropertyInfo != null)
            {
                return entityPropertyInfo.CalculateAvailabilityInfo(entityPropertyInfo.ContextPropertyInfo);
            }
            return new TempIdAvailabilityInfo();
        }

        public static TempIdAvailabilityInfo CalculateAvailabilityInfo(this EntityPropertyInfo entityPropertyInfo, MethodInfo methodInfo)
        {
            //Currently we find no requirement for this.
            return new TempIdAvailabilityInfo();
        }

        /// <summary>
        /// For example, a property subsetting "Owner" allows both ids with subset collection name
        /// "Owner", while one subsetting any other name gets the default info.
        /// </summary>
        public static TempIdAvailabilityInfo CalculateAvailabilityInfo(this EntityPropertyInfo entityPropertyInfo, PropertyInfo propertyInfo)
        {
            if (propertyInfo.TryGetSubsetsAttribute(out var attribute))
            {
                if (!attribute.IsValidSubsetsAttributeForTempRefIdProperty())
                    return new TempIdAvailabilityInfo();
                else
                    return new TempIdAvailabilityInfo(isTempIdAvailable: true, isTempRefIdAvailable: true, subsetCollectionName: attribute.PropertyName);
            }
            else
            {
                return new TempIdAvailabilityInfo(isTempIdAvailable: true, isTempRefIdAvailable: true);
            }
        }

        public static bool IsValidSubsetsAttributeForTempRefIdProperty(this SubsetsAttribute attribute)
        {
            if (attribute == null)
                return false;
            return attribute.PropertyName.IsValidSubsetsAttributeForTempRefIdProperty();
        }

        /// <summary>
        /// Case-sensitive exact match against the five names; null or any other string returns
        /// false.
        /// </summary>
        public static bool IsValidSubsetsAttributeForTempRefIdProperty(this String attributeName)
        {
            if (attributeName == "Owner" ||
                attributeName == "SemanticElement" ||
                attributeName == "ClientElement" ||
                attributeName == "ServerElement" ||
                attributeName == "ReferencedElement")
                return true;
            return false;
        }

        /// <summary>
        /// Null input yields false with a null attribute instead of a lookup.
        /// </summary>
        static bool TryGetSubsetsAttribute(this MethodInfo methodInfo, out SubsetsAttribute subsetsAttribute)
        {
            subsetsAttribute = (methodInfo != null) ? SubsetsAttribute.GetFromType(methodInfo) : null;
            return subsetsAttribute != null;
        }

        static bool TryGetSubsetsAttribute(this PropertyInfo propertyInfo, out SubsetsAttribute subsetsAttribute)
        {
            subsetsAttribute = (propertyInfo != null) ? SubsetsAttribute.GetFromType(propertyInfo) : null;
            return subsetsAttribute != null;
        }
    }
}
