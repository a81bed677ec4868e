using System;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Values start at 2; None is zero, so test flags with HasFlag or a mask, never equality.
    /// </summary>
    [Flags]
    public enum SupportedExtendedViewModelCommandKind : int
    {
        None = 0,

        Generic = 2,

        Dynamic = 4,

        GenericDynamic = 8,

        /// <summary>
        /// All is 30, the union of 2, 4, 8 and 16; add new kinds to it.
        /// </summary>
        All = 30,

        /// <summary>
        /// Commands beyond the generic entity, dynamic and generic dynamic ones.
        /// </summary>
        Extended = 16,
    }
}
