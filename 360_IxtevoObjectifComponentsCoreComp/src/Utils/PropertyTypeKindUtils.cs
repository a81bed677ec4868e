/*
 * Maps a property definition to a PropertyTypeKind, starting from a stored property type, a
 * property type revision, or a reflected CLR property. The first two forward to one switch on
 * PropertyTypeType, which throws for byte-array properties of an unsupported format. The
 * PropertyInfo overload inspects the CLR type and its format attributes, and falls back to Unknown
 * instead of throwing.
 */
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    public static class PropertyTypeKindUtils
    {
        /// <summary>
        /// Extension form for property types; it and the revision overload both forward to the
        /// switch below, so they always agree for equal inputs.
        /// </summary>
        public static PropertyTypeKind GetPropertyTypeKind(this IPropertyType propertyType)
        {
            return GetPropertyTypeKind(propertyType.Type, propertyType.Name, propertyType.ByteArrayFormat);            
        }

        public static PropertyTypeKind GetPropertyTypeKind(IPropertyTypeRevision propertyType)
        {
            return GetPropertyTypeKind(propertyType.Type, propertyType.Name, propertyType.ByteArrayFormat);
        }

        /// <summary>
        /// Byte arrays are the only case that depends on byteArrayFormat: Document gives Binary,
        /// Image gives Picture, and any other format throws with the property name in the message.
        /// Types not listed fall to Unknown.
        /// </summary>
        public static PropertyTypeKind GetPropertyTypeKind(PropertyTypeType propertyType, string propertyTypeName, ByteArrayFormat byteArrayFormat)
        {
            switch (propertyType)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return PropertyTypeKind.Boolean;
                case PropertyTypeType.PTT_DATEPROPERTY:
                    return PropertyTypeKind.Date;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return PropertyTypeKind.Double;
                case PropertyTypeType.PTT_TIMESPANPROPERTY:
                    return PropertyTypeKind.Duration;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    return PropertyTypeKind.Number;
                case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                    if (byteArrayFormat == ByteArrayFormat.Document)
                    {
                        return PropertyTypeKind.Binary;
                    }
                    else if (byteArrayFormat == ByteArrayFormat.Image)
                    {
                        return PropertyTypeKind.Picture;
                    }
                    else
                    {
                        throw new Exception(string.Format("ByteArray that are not images are not supported. (property {0})", propertyTypeName));
                    }                    

                case PropertyTypeType.PTT_LINKPROPERTY:
                    return PropertyTypeKind.Link;
                case PropertyTypeType.PTT_EMAILPROPERTY:
                    return PropertyTypeKind.EMail;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    return PropertyTypeKind.DateTime;
                case PropertyTypeType.PTT_GUIDPROPERTY:
                    return PropertyTypeKind.Guid;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    return PropertyTypeKind.Enum;
                default:
                    return PropertyTypeKind.Unknown;
            }
        }

        /// <summary>
        /// Works from the CLR type of the property: enums, then bool, double, long, DateTime,
        /// byte[] and string, each checked in both plain and nullable form where that applies.
        /// Other types, such as int or decimal, return Unknown.
        /// </summary>
        public static PropertyTypeKind GetPropertyTypeKind(this PropertyInfo propertyInfo)
        {
            var propertyType = propertyInfo.PropertyType;
            // Any enum type maps to Enum here, since none of the IsAssignableFrom checks below
            // would match an enum type.
            if (propertyType.IsEnum)
            {
                return PropertyTypeKind.Enum;
            }
            if (typeof(bool).IsAssignableFrom(propertyType) || typeof(bool?).IsAssignableFrom(propertyType))
            {
                return PropertyTypeKind.Boolean;
            }
            else if (typeof(double).IsAssignableFrom(propertyType) || typeof(double?).IsAssignableFrom(propertyType))
            {
                // A double becomes Currency only when its NumberFormat attribute says exactly
                // "Currency". For example, a double? price with that attribute gives Currency, and
                // without it Double.
                var currencyAttribute = NumberFormatAttribute.GetFromType(propertyInfo);
                if (currencyAttribute != null && currencyAttribute.Format == "Currency")
                {
                    return PropertyTypeKind.Currency;
                }

                return PropertyTypeKind.Double;
            }
            else if (typeof(long).IsAssignableFrom(propertyType) || typeof(long?).IsAssignableFrom(propertyType))
            {
                return PropertyTypeKind.Number;
            }
            else if (typeof(DateTime).IsAssignableFrom(propertyType) || typeof(DateTime?).IsAssignableFrom(propertyType))
            {
                // DateTime values default to DateTime and become Date only with a DateTimeFormat
                // attribute of "Date".
                var dateTimeAttribute = DateTimeFormatAttribute.GetFromType(propertyInfo);
                if (dateTimeAttribute != null && dateTimeAttribute.Format == "Date")
                {
                    return PropertyTypeKind.Date;
                }

                return PropertyTypeKind.DateTime;
            }
            else if (typeof(byte[]).IsAssignableFrom(propertyType))
            {
                // The attribute stores the format as text, which is parsed into ByteArrayFormat. A
                // missing attribute, an unparseable name or another format leaves this branch
                // without a result, so such byte arrays end as Unknown rather than throwing as the
                // switch overload does.
                var byteArrayFormatAttribute = ByteArrayFormatAttribute.GetFromType(propertyInfo);
                if (byteArrayFormatAttribute != null)
                {
                    ByteArrayFormat byteArrayFormatValue;
                    if (Enum.TryParse(byteArrayFormatAttribute.Type, out byteArrayFormatValue))
                    {
                        if (byteArrayFormatValue == ByteArrayFormat.Document)
                        {
                            return PropertyTypeKind.Binary;
                        }
                        else if (byteArrayFormatValue == ByteArrayFormat.Image)
                        {
                            return PropertyTypeKind.Picture;
                        }
                    }
                }
                
            }
            else if (typeof(string).IsAssignableFrom(propertyType))
            {
                // Strings are classified only through a LinkFormat attribute: "EMail" gives EMail,
                // and "Weblink" or "File" gives Link. A plain string, or any other format, returns
                // Unknown.
                var linkFormatAttribute = LinkFormatAttribute.GetFromType(propertyInfo);
                if (linkFormatAttribute != null)
                {
                    if (linkFormatAttribute.Format == "EMail")
                    {
                        return PropertyTypeKind.EMail;
                    }
                    else if (linkFormatAttribute.Format == "Weblink" || linkFormatAttribute.Format == "File")
                    {
                        return PropertyTypeKind.Link;
                    }
                }
            }

            return PropertyTypeKind.Unknown;
        }
    }
}
