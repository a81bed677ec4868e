/*
 * Bit flags for the usages a form control supports, combinable with bitwise OR.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    using System;

    [Flags]
    public enum FormControlSupportedUsageKind
    {
        EditElementProperties = 1,
        EditQueryFilter = 2,
        /// <summary>
        /// Equals 1 | 2, so it sets both usage bits.
        /// </summary>
        All = 3,
        None = 0,
    }
}
