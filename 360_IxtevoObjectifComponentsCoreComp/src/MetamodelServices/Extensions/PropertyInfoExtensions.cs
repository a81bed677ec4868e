/*
 * Builds bar-separated member keys and reads a byte-array format attribute from properties.
 */
using System;
using System.Reflection;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions
{
    internal static class PropertyInfoExtensions
    {
        public static string GetPersistentPropertyKey(this PropertyInfo propertyInfo)
        {
            return string.Format("{0}|{1}", propertyInfo.DeclaringType.FullName, propertyInfo.Name);
        }

        /// <summary>
        /// Only the property name is trimmed: typeof(Ns.Item) with " Title " gives "Ns.Item|Title".
        /// </summary>
        public static string GetPersistentPropertyKey(this Type declaringType, string propertyName)
        {
            return string.Format("{0}|{1}", declaringType.FullName, propertyName.Trim());
        }

        public static bool IsImageOrIconByteArray(this PropertyInfo propertyInfo)
        {
            var attrib = ByteArrayFormatAttribute.GetFromType(propertyInfo);

            // The comparison is ordinal and case-sensitive, so "image" does not match.
            return attrib != null && (attrib.Type == "Image" || attrib.Type == "Icon");
        }
    }
}
