/*
 * Lists the kinds of value a date-time box can take; Time carries the disabled marker.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum FormControlDateTimeBoxType
    {
        Date,
        /// <summary>
        /// DisabledEnumValueAttribute.GetAttribute returns this marker for the Time field's
        /// FieldInfo.
        /// </summary>
        [DisabledEnumValue]
        Time,
        DateTime
    }
}
