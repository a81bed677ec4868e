/*
 * Resolves plain CLR properties by reflection on the owner's runtime type. CanResolveProperty
 * checks that a public property with that name exists. The getters read it, optionally swapping an
 * RTF-formatted property for its "AsPlainText" counterpart and reporting a related unit type from
 * an attribute. GetPropertyType narrows properties typed as IDomainEntityWrapper through a Subsets
 * attribute. SetPropertyValue converts enum and date values before assigning. Each call repeats
 * the Type.GetProperty lookup and keeps no state, and a null owner throws before any lookup.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.ComponentModel.Composition;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers
{
    [Export(typeof(IPropertyResolver))]
    public class ClassPropertyResolver : IPropertyResolver
    {
        /// <summary>
        /// Type.GetProperty(string) matches public instance or static properties and throws
        /// AmbiguousMatchException when more than one matches, for example through new-hidden
        /// members.
        /// </summary>
        public bool CanResolveProperty(object propertyOwner, string propertyName) => propertyOwner.GetType().GetProperty(propertyName) != null;

        public object GetPropertyValue(object propertyOwner, string propertyName) => GetPropertyValue(propertyOwner, propertyName, false);

        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText)
        {
            var ownerType = propertyOwner.GetType();
            var ownerProperty = ownerType.GetProperty(propertyName);
            if (ownerProperty == null)
            {
                return null;
            }

            return InternalGetPropertyValue(propertyOwner, ownerType, ownerProperty, getRtfValueAsPlainText);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, out Type relatedUnitType) => GetPropertyValue(propertyOwner, propertyName, false, out relatedUnitType);

        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText, out Type relatedUnitType)
        {
            relatedUnitType = null;
            var ownerType = propertyOwner.GetType();
            var ownerProperty = ownerType.GetProperty(propertyName);
            if (ownerProperty == null)
            {
                return null;
            }
            // The related unit type comes from the property's RelatedUnitAttribute lookup. It is
            // filled before the value is read, so it is available even if reading later fails.
            RelatedUnitAttribute.GetFromType(ownerProperty, out relatedUnitType);

            return InternalGetPropertyValue(propertyOwner, ownerType, ownerProperty, getRtfValueAsPlainText);
        }

        /// <summary>
        /// With the flag set, an RTF-formatted property such as "Description" is read through
        /// "DescriptionAsPlainText" when the owner declares one; otherwise the RTF property itself
        /// is read. The format test is an exact, case-sensitive match on "RTF".
        /// </summary>
        private object InternalGetPropertyValue(object propertyOwner, Type ownerType, PropertyInfo propertyInfo, bool getRtfValueAsPlainText)
        {
            if (getRtfValueAsPlainText)
            {
                var attribute = LargeTextFormatAttribute.GetFromType(propertyInfo);
                if (attribute?.Format == "RTF")
                {
                    propertyInfo = ownerType.GetProperty(propertyInfo.Name + "AsPlainText") ?? propertyInfo;
                }
            }

            return propertyInfo?.GetValue(propertyOwner, null);
        }

        public Type GetPropertyType(object propertyOwner, string propertyName)
        {
            var ownerType = propertyOwner.GetType();
            var ownerProperty = ownerType.GetProperty(propertyName);
            if (ownerProperty == null)
            {
                return null;
            }

            // Only properties declared exactly as IDomainEntityWrapper are narrowed. If a Subsets
            // attribute names a subtype that the entity service knows, that type is returned;
            // otherwise the declared type is.
            if (ownerProperty.PropertyType == typeof(IDomainEntityWrapper))
            {
                if (Attribute.GetCustomAttribute(ownerProperty, typeof(SubsetsAttribute)) is SubsetsAttribute attribute
                    && !string.IsNullOrEmpty(attribute.SubTypeName)
                    && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(attribute.SubTypeName, out var subType))
                {
                    return subType;
                }
            }

            return ownerProperty.PropertyType;
        }

        public void SetPropertyValue(object propertyOwner, string propertyName, object propertyValue)
        {
            var ownerType = propertyOwner.GetType();
            var propertyInfo = ownerType.GetProperty(propertyName);

            if (propertyInfo == null)
            {
                return;
            }

            try
            {
                // Enums are parsed from the value's string form, so either a member name or a
                // numeric string works. A null value fails at ToString and is reported by the
                // catch below.
                if (propertyInfo.PropertyType.IsEnum)
                {
                    propertyValue = Enum.Parse(propertyInfo.PropertyType, propertyValue.ToString());
                }

                if (propertyInfo.PropertyType == typeof(DateTime) || propertyInfo.PropertyType == typeof(DateTime?))
                {
                    // A null date is left as null, which only a DateTime? property accepts.
                    if (propertyValue != null)
                    {
                        propertyValue = Convert.ToDateTime(propertyValue);
                    }
                }

                propertyInfo.SetValue(propertyOwner, propertyValue, null);
            }
            catch
            {
                // Every failure, whether in parsing, conversion or the setter, becomes a
                // NotSupportedException without the original exception attached as its inner
                // exception. The message shows the value after any conversion that had already
                // succeeded.
                throw new NotSupportedException($"Setting the value '{propertyValue}' to the property '{propertyName}' of type '{propertyOwner.GetType().FullName}' is not supported.");
            }
        }
    }
}
