/*
 * Maps each value of an enum type to its name, keyed by the numeric value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils
{
    public static class EnumUtils
    {
        public static Dictionary<long, string> EnumToDictionary(Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_FailedToReadEnumValuesFromType|{0}", enumType.Name));
            }

            // The unboxing cast to int requires an int-based enum; other underlying types throw
            // InvalidCastException.
            return Enum.GetValues(enumType).Cast<object>().ToDictionary(e => (long)(int)e, e => Enum.GetName(enumType, e));                
        }
    }
}
