/*
 * Reports whether a Type is a built-in numeric type, treating a nullable wrapper of one as numeric
 * and a null type as not numeric.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions
{
    using System;

    internal static class TypeExtensions
    {
        internal static bool IsNumericType(this Type type)
        {
            if (type == null)
                return false;

            switch (Type.GetTypeCode(type))
            {
                // Nullable<T> reports TypeCode.Object, so it is unwrapped and its underlying type
                // is checked recursively: int? gives Int32 and true, while any other object type
                // gives false.
                case TypeCode.Object:
                    return type.IsGenericType
                           && type.GetGenericTypeDefinition() == typeof(Nullable<>) && IsNumericType(Nullable.GetUnderlyingType(type));
                case TypeCode.Byte:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;
                default:
                    return false;
            }
        }
    }
}
