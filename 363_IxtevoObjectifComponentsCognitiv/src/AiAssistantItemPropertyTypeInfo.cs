/*
 * Describes one property for an assistant item, built from either a reflected CLR property or an
 * IPropertyType, and flattens any enum choices into a list of view data. Both constructors set
 * Name, kind and large-text format and start EnumValues empty. The reflection path fills the list
 * from the enum type's members, while the IPropertyType path fills it from an IEnumPropertyType's
 * values. LocalizationKey prefers the reflected property, then the property type, then the plain
 * name.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
    internal class AiAssistantItemPropertyTypeInfo
    {
        public string Name { get; set; }
        public PropertyInfo PropertyInfo { get; set; }
        public IPropertyType PropertyType { get; set; }
        public PropertyTypeKind PropertyTypeKind { get; set; }
        public LargeTextFormat LargeTextFormat { get; set; }
        public List<EnumPropertyValueViewData> EnumValues { get; set; }
        /// <summary>
        /// A property Title declared on type A.B.Item gives "A.B.Item|Title". Each constructor sets
        /// either PropertyInfo or PropertyType, so the Name fallback is only reached if both are
        /// later cleared through their setters.
        /// </summary>
        public string LocalizationKey 
        {
            get
            {
                if (PropertyInfo != null)
                {
                    return $"{PropertyInfo.DeclaringType.FullName}|{PropertyInfo.Name}";
                }
                if (PropertyType != null)
                {
                    return PropertyType.Name;
                }
                return Name;
            }
        }
        
        public AiAssistantItemPropertyTypeInfo(PropertyInfo propertyInfo,
                                               PropertyTypeKind propertyTypeKind,
                                               LargeTextFormat largeTextFormat)
        {
            Name = propertyInfo.Name;
            PropertyInfo = propertyInfo;
            PropertyTypeKind = propertyTypeKind;
            LargeTextFormat = largeTextFormat;
            
            // Non-enum properties get an empty list rather than null.
            EnumValues = new List<EnumPropertyValueViewData>();
            
            if (propertyInfo.PropertyType.IsEnum)
            {
                var enumValues = Enum.GetValues(propertyInfo.PropertyType);
                foreach (var enumValue in enumValues)
                {
                    // Convert.ToInt32 takes the member's underlying number and throws
                    // OverflowException if it lies outside the Int32 range. For example,
                    // Priority.Low = 2 gives Key 2, Position 2, Value "Low" and LocalizationKey
                    // "Priority_Low".
                    var enumPosId = Convert.ToInt32(enumValue);
                    var value = new EnumPropertyValueViewData()
                    {
                        Key = enumPosId,
                        Value = enumValue.ToString(),
                        LocalizationKey = $"{propertyInfo.PropertyType.Name}_{enumValue}",
                        Position = enumPosId
                    };
                    EnumValues.Add(value);
                }
            }
        }
        
        public AiAssistantItemPropertyTypeInfo(IPropertyType propertyType,
                                               PropertyTypeKind propertyTypeKind,
                                               LargeTextFormat largeTextFormat)
        {
            Name = propertyType.Name;
            PropertyType = propertyType;
            PropertyTypeKind = propertyTypeKind;
            LargeTextFormat = largeTextFormat;
            
            EnumValues = new List<EnumPropertyValueViewData>();


            // Here Key and Position come from separate fields, and the localization key is the
            // bare value name, without the type prefix used on the reflection path.
            if (propertyType is IEnumPropertyType propertyEnumType)
            {
                foreach (var enumValue in propertyEnumType.Values)
                {
                    var value = new EnumPropertyValueViewData()
                    {
                        Key = enumValue.Id,
                        Value = enumValue.Name,
                        LocalizationKey = enumValue.Name,
                        Position = enumValue.Position
                    };
                    EnumValues.Add(value);
                }
            }
        }
    }
}
