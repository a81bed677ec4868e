/*
 * Immutable record pairing a property resolver with the key it resolves, the target type, the
 * target property's type and an optional accepted type for user-defined reference properties.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models
{
    public class PropertyResolverInfo
    {
        /// <summary>
        /// Chains to the five-argument constructor with null, so this form always leaves
        /// UserDefinedReferencePropertyAcceptedType null.
        /// </summary>
        public PropertyResolverInfo(IPropertyResolver propertyResolver, string resolvedPropertyKey, Type targetType, Type targetPropertyType) : this(propertyResolver, resolvedPropertyKey, targetType, targetPropertyType,null)
        {
            PropertyResolver = propertyResolver;
            ResolvedPropertyKey = resolvedPropertyKey;
            TargetType = targetType;
            TargetPropertyType = targetPropertyType;
        }

        public PropertyResolverInfo(IPropertyResolver propertyResolver, string resolvedPropertyKey, Type targetType, Type targetPropertyType, Type userDefinedReferencePropertyAcceptedType)
        {
            PropertyResolver = propertyResolver;
            ResolvedPropertyKey = resolvedPropertyKey;
            TargetType = targetType;
            TargetPropertyType = targetPropertyType;
			UserDefinedReferencePropertyAcceptedType = userDefinedReferencePropertyAcceptedType;
		}

        public IPropertyResolver PropertyResolver { get; }
        public string ResolvedPropertyKey { get; }
        public Type TargetType { get; }
        public Type TargetPropertyType { get; }
        public Type UserDefinedReferencePropertyAcceptedType { get; }
    }
}
