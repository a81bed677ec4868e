using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

public static class TreeQueryPropertyTypeKindUtils
{
    /// <summary>
    /// Maps stored property types to tree-query kinds; unlisted types map to None, and byte arrays
    /// must be images or icons.
    /// </summary>
    public static TreeQueryPropertyTypeKind GetPropertyTypeKind(PropertyTypeType propertyTypeType, ByteArrayFormat byteArrayFormat)
    {
        switch (propertyTypeType)
        {
            case PropertyTypeType.Enum:
            {
                return TreeQueryPropertyTypeKind.PropertyType_Enum;
            }
            case PropertyTypeType.Bool:
            {
                return TreeQueryPropertyTypeKind.PropertyType_Bool;
            }
            case PropertyTypeType.Long:
            {
                return TreeQueryPropertyTypeKind.PropertyType_Long;
            }
            case PropertyTypeType.Double:
            {
                return TreeQueryPropertyTypeKind.PropertyType_Double;
            }
            case PropertyTypeType.DateTime:
            {
                return TreeQueryPropertyTypeKind.PropertyType_DateTime;
            }
            case PropertyTypeType.String:
            {
                return TreeQueryPropertyTypeKind.PropertyType_String;
            }
            case PropertyTypeType.Byte:
            {
                return TreeQueryPropertyTypeKind.PropertyType_Byte;
            }
            case PropertyTypeType.FormattedText:
            {
                return TreeQueryPropertyTypeKind.PropertyType_FormattedText;
            }
            case PropertyTypeType.ByteArray:
            {
                if (byteArrayFormat == ByteArrayFormat.Image)
                {
                    return TreeQueryPropertyTypeKind.PropertyType_Image;
                }

                if (byteArrayFormat == ByteArrayFormat.Icon)
                {
                    return TreeQueryPropertyTypeKind.PropertyType_Icon;
                }

                // Any other byte-array format throws here, whereas the Type-based overload returns
                // None instead.
                throw new Exception("ByteArrayFormats that are no images or icons are not supported.");
            }
            case PropertyTypeType.DurationFloored:
            {
                return TreeQueryPropertyTypeKind.PropertyType_DurationFloored;
            }
            default:
            {
                return TreeQueryPropertyTypeKind.None;
            }
        }
    }

    /// <summary>
    /// Order matters: enum is tested first, and the nullable checks make bool? and long? map like
    /// their value types.
    /// </summary>
    public static TreeQueryPropertyTypeKind GetPropertyTypeKind(Type type, ByteArrayFormat byteArrayFormat)
    {
        if (type.IsEnum)
        {
            return TreeQueryPropertyTypeKind.PropertyType_Enum;
        }

        if (typeof(bool).IsAssignableFrom(type) || typeof(bool?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.PropertyType_Bool;
        }

        if (typeof(long).IsAssignableFrom(type) || typeof(long?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.PropertyType_Long;
        }

        if (typeof(double).IsAssignableFrom(type) || typeof(double?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.PropertyType_Double;
        }

        if (typeof(DateTime).IsAssignableFrom(type) || typeof(DateTime?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.PropertyType_DateTime;
        }

        // Unlike the other overload, strings, formatted text and durations are not recognised here
        // and end as None.
        if (typeof(byte[]).IsAssignableFrom(type))
        {
            if (byteArrayFormat == ByteArrayFormat.Image)
            {
                return TreeQueryPropertyTypeKind.PropertyType_Image;
            }

            if (byteArrayFormat == ByteArrayFormat.Icon)
            {
                return TreeQueryPropertyTypeKind.PropertyType_Icon;
            }
        }

        if (typeof(AssignedResourcesInitialsProperty).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.PropertyType_AssignedResourcesInitials;
        }

        if (typeof(AssignedResourcesProperty).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.PropertyType_AssignedResources;
        }

        return TreeQueryPropertyTypeKind.None;
    }
}
