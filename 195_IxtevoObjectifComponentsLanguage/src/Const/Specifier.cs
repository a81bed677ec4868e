/*
 * Declaration specifiers as flags, one bit each from 1 up to 1 << 17, so a set of them combines
 * with | and tests with &.
 */
using System;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const
{
    [Flags]
    public enum Specifier : long
    {
        /// <summary>
        /// STATIC starts at 1, not 0, so the empty set 0 means no specifier at all.
        /// </summary>
        STATIC   = 1,
        VIRTUAL  = 1 << 1,
        OVERRIDE = 1 << 2,
        NEW      = 1 << 3,
        SEALED   = 1 << 4,
        CONST    = 1 << 5,
        EXTERN   = 1 << 6,
        FIXED    = 1 << 7,
        READONLY = 1 << 8,
        ABSTRACT = 1 << 9,
        UNSAFE   = 1 << 10,
        VOLATILE = 1 << 11,
        REF      = 1 << 12,
        OUT      = 1 << 13,
        THIS     = 1 << 14,
        IN       = 1 << 15,
        PARAMS   = 1 << 16,
        ASYNC    = 1 << 17
    }
}
