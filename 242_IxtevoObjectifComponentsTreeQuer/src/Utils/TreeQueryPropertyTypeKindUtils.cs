/*
 * Maps a property's type to a TreeQueryPropertyTypeKind in two ways: from a stored
 * PropertyTypeType code, or from a CLR type. Both consult ByteArrayFormat only for byte-array
 * properties, where it picks Image or Icon. Types neither method maps give Unknown.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

public static class TreeQueryPropertyTypeKindUtils
{
    /// <summary>
    /// Numeric properties map to Long, byte properties to Integer, XHTML to FormattedText and time
    /// spans to DurationFloored. A byte-array property whose format is neither Image nor Icon
    /// throws here, while the CLR-type overload returns Unknown for it.
    /// </summary>
    public static TreeQueryPropertyTypeKind GetPropertyTypeKind(PropertyTypeType propertyTypeType, ByteArrayFormat byteArrayFormat)
    {
        switch (propertyTypeType)
        {
            case PropertyTypeType.PTT_ENUMPROPERTY:
            {
                return TreeQueryPropertyTypeKind.Enum;
            }
            case PropertyTypeType.PTT_BOOLEANPROPERTY:
            {
                return TreeQueryPropertyTypeKind.Boolean;
            }
            case PropertyTypeType.PTT_NUMERICPROPERTY:
            {
                return TreeQueryPropertyTypeKind.Long;
            }
            case PropertyTypeType.PTT_DOUBLEPROPERTY:
            {
                return TreeQueryPropertyTypeKind.Double;
            }
            case PropertyTypeType.PTT_DATETIMEPROPERTY:
            {
                return TreeQueryPropertyTypeKind.DateTime;
            }
            case PropertyTypeType.PTT_STRINGPROPERTY:
            {
                return TreeQueryPropertyTypeKind.Text;
            }
            case PropertyTypeType.PTT_BYTEPROPERTY:
            {
                return TreeQueryPropertyTypeKind.Integer;
            }
            case PropertyTypeType.PTT_XHTMLPROPERTY:
            {
                return TreeQueryPropertyTypeKind.FormattedText;
            }
            case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
            {
                if (byteArrayFormat == ByteArrayFormat.Image)
                {
                    return TreeQueryPropertyTypeKind.Image;
                }

                if (byteArrayFormat == ByteArrayFormat.Icon)
                {
                    return TreeQueryPropertyTypeKind.Icon;
                }

                throw new Exception("ByteArrayFormats that are no images or icons are not supported.");
            }
            case PropertyTypeType.PTT_TIMESPANPROPERTY:
            {
                return TreeQueryPropertyTypeKind.DurationFloored;
            }
            default:
            {
                return TreeQueryPropertyTypeKind.Unknown;
            }
        }
    }

    /// <summary>
    /// Enums are tested first, so an enum type never reaches the later checks. IsAssignableFrom
    /// ignores numeric widening, so only the exact types and their nullable forms match; int or
    /// float, for example, end as Unknown. A nullable enum is not IsEnum and also ends as Unknown.
    /// </summary>
    public static TreeQueryPropertyTypeKind GetPropertyTypeKind(Type type, ByteArrayFormat byteArrayFormat)
    {
        if (type.IsEnum)
        {
            return TreeQueryPropertyTypeKind.Enum;
        }

        if (typeof(bool).IsAssignableFrom(type) || typeof(bool?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.Boolean;
        }

        if (typeof(long).IsAssignableFrom(type) || typeof(long?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.Long;
        }

        if (typeof(double).IsAssignableFrom(type) || typeof(double?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.Double;
        }

        if (typeof(DateTime).IsAssignableFrom(type) || typeof(DateTime?).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.DateTime;
        }

        // A byte array in any other format does not return here. It continues to the remaining
        // checks, fails them and gives Unknown.
        if (typeof(byte[]).IsAssignableFrom(type))
        {
            if (byteArrayFormat == ByteArrayFormat.Image)
            {
                return TreeQueryPropertyTypeKind.Image;
            }

            if (byteArrayFormat == ByteArrayFormat.Icon)
            {
                return TreeQueryPropertyTypeKind.Icon;
            }
        }

        if (typeof(AssignedResourcesInitialsProperty).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.Initials;
        }

        if (typeof(AssignedResourcesProperty).IsAssignableFrom(type))
        {
            return TreeQueryPropertyTypeKind.AssignedResources;
        }

        return TreeQueryPropertyTypeKind.Unknown;
    }
}
