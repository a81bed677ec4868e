/*
 * Two fixed DateTime bounds built without a kind, so both have DateTimeKind.Unspecified.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    public class DateTimeConstants
    {
        public static readonly DateTime UserDefinedPropertyMinValue = new DateTime(1970, 1, 1, 0, 0, 0);
        public static readonly DateTime UserDefinedPropertyMaxValue = new DateTime(2100, 12, 31, 23, 59, 59);
    }
}
