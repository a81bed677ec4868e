/*
 * Ties a property to its unit, given either directly as an enum type or as the name of a sibling
 * property whose type is the unit. GetFromType with an out parameter resolves both forms to a
 * Type; IsRelatedUnitProperty works backwards, telling whether some other property names the given
 * one as its unit; GetUnitPropertiesFromType lists the names referred to. The two settings are
 * private, so callers only see these resolved results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class RelatedUnitAttribute : Attribute
    {
        public RelatedUnitAttribute(string relatedUnitProperty)
        {
            if (string.IsNullOrEmpty(relatedUnitProperty))
            {
                throw new ArgumentException(nameof(relatedUnitProperty));
            }
            RelatedUnitProperty = relatedUnitProperty;
        }

        public RelatedUnitAttribute(Type enumType)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException(nameof(enumType));
            }
            RelatedUnitType = enumType;
        }

        /// <summary>
        /// Each constructor fills just one of the two settings, and a direct type is checked first;
        /// returns false with unitType null when the property has no marker.
        /// </summary>
        public static bool GetFromType(PropertyInfo propertyInfo, out Type unitType)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }
            unitType = null;

            RelatedUnitAttribute unitAttribute = RelatedUnitAttribute.GetFromType(propertyInfo);

            if (unitAttribute != null)
            {
                if (unitAttribute.RelatedUnitType != null)
                {
                    unitType = unitAttribute.RelatedUnitType;
                }
                else if (!string.IsNullOrEmpty(unitAttribute.RelatedUnitProperty) && propertyInfo.DeclaringType != null)
                {
                    // The named property must exist as a public property of the declaring type,
                    // since sourceProperty is dereferenced without a check. Example: Length marked
                    // with "Unit", where Unit is of type LengthUnit, yields LengthUnit.
                    PropertyInfo sourceProperty = propertyInfo.DeclaringType.GetProperty(unitAttribute.RelatedUnitProperty);
                    unitType = sourceProperty.PropertyType;
                }
            }
            return unitType != null;
        }

        public static RelatedUnitAttribute GetFromType(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }

            return (RelatedUnitAttribute)propertyInfo.GetCustomAttributes(typeof(RelatedUnitAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        public static bool IsRelatedUnitProperty(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo));
            }
            if (propertyInfo.DeclaringType == null)
            {
                return false;
            }
            // Searches the public instance properties of the declaring type for a marker naming
            // this property, compared by exact case-sensitive name; markers built from an enum
            // type never match because their name is null.
            foreach (var otherPropertyInfo in propertyInfo.DeclaringType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (otherPropertyInfo != null && otherPropertyInfo != propertyInfo)
                {
                    RelatedUnitAttribute relatedUnitAttribute = GetFromType(otherPropertyInfo);
                    if (relatedUnitAttribute != null && relatedUnitAttribute.RelatedUnitProperty == propertyInfo.Name)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static IEnumerable<string> GetUnitPropertiesFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).ToList();
            foreach (var property in properties)
            {
                var relatedUnitAttribute = GetFromType(property);
                if (relatedUnitAttribute != null)
                {
                    // Yields null for markers built from an enum type, as they carry no property
                    // name; being an iterator, the method runs its null check on type only when
                    // enumeration starts.
                    yield return relatedUnitAttribute.RelatedUnitProperty;
                }
            }
        }
        private string RelatedUnitProperty { get; set; }
        private Type RelatedUnitType { get; set; }
    }
}
